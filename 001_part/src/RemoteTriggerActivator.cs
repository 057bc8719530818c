/*
 * Binds every TriggerAbstract in the scene to a shortcut key and shows a floating label for each.
 * Start fills the key list and then disables the component, so nothing runs until something
 * enables it and calls FindAllTriggers. FindAllTriggers pairs triggers and keys by index and makes
 * the labels. Update then fires the trigger whose key was pressed, and it hides the labels while
 * trailer mode is on.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class RemoteTriggerActivator : MonoBehaviour
{
	private List<TriggerAbstract> _triggerCalls = new List<TriggerAbstract>();
	
	private List<KeyCode> _keysToPress = new List<KeyCode>();
	private List<GameObject> _textObjects = new List<GameObject>();

	/// <summary>
	/// Order matters: the key at index i fires the trigger at index i. The list holds 38 keys: ten
	/// keypad digits, ten top-row digits, fourteen letters and four keypad operators.
	/// </summary>
	private void AddKeys()
	{
		_keysToPress.Add(KeyCode.Keypad0);
		_keysToPress.Add(KeyCode.Keypad1);
		_keysToPress.Add(KeyCode.Keypad2);
		_keysToPress.Add(KeyCode.Keypad3);
		_keysToPress.Add(KeyCode.Keypad4);
		_keysToPress.Add(KeyCode.Keypad5);
		_keysToPress.Add(KeyCode.Keypad6);
		_keysToPress.Add(KeyCode.Keypad7);
		_keysToPress.Add(KeyCode.Keypad8);
		_keysToPress.Add(KeyCode.Keypad9);
		
		_keysToPress.Add(KeyCode.Alpha1);
		_keysToPress.Add(KeyCode.Alpha2);
		_keysToPress.Add(KeyCode.Alpha3);
		_keysToPress.Add(KeyCode.Alpha4);
		_keysToPress.Add(KeyCode.Alpha5);
		_keysToPress.Add(KeyCode.Alpha6);
		_keysToPress.Add(KeyCode.Alpha7);
		_keysToPress.Add(KeyCode.Alpha8);
		_keysToPress.Add(KeyCode.Alpha9);
		_keysToPress.Add(KeyCode.Alpha0);
		
		_keysToPress.Add(KeyCode.T);
		_keysToPress.Add(KeyCode.Y);
		_keysToPress.Add(KeyCode.U);
		_keysToPress.Add(KeyCode.I);
		_keysToPress.Add(KeyCode.O);
		_keysToPress.Add(KeyCode.F);
		_keysToPress.Add(KeyCode.G);
		_keysToPress.Add(KeyCode.H);
		_keysToPress.Add(KeyCode.J);
		_keysToPress.Add(KeyCode.C);
		_keysToPress.Add(KeyCode.V);
		_keysToPress.Add(KeyCode.B);
		_keysToPress.Add(KeyCode.Z);
		_keysToPress.Add(KeyCode.Q);
		
		_keysToPress.Add(KeyCode.KeypadEnter);
		_keysToPress.Add(KeyCode.KeypadMinus);
		_keysToPress.Add(KeyCode.KeypadMultiply);
		_keysToPress.Add(KeyCode.KeypadPlus);
	}

	private void Start()
    {
	    AddKeys();
	    // Update does not run until the component is enabled again; the OnDisable call this causes
	    // finds no labels yet.
	    enabled = false;
    }

    
	private void OnDisable()
	{
		Toggle3DText(false);
	}
    
	private void Toggle3DText(bool enable)
	{
		for (var i = 0; i < _textObjects.Count; i++)
		{
			if (_textObjects[i] != null)
			{
				_textObjects[i].SetActive(enable);
			}
		}
	}

	public void FindAllTriggers()
	{
		// The trigger order comes from FindObjectsOfType, so the key assigned to a trigger depends
		// on that order.
		_triggerCalls = FindObjectsOfType<TriggerAbstract>().ToList();
		
		var textMeshList = new List<Vector3>(_triggerCalls.Count);

		for (var index = 0; index < _triggerCalls.Count; index++)
		{
			var textMesh = StaticHelperClass.CreateTextMeshPro(_triggerCalls[index].transform);
			// Labels alternate yellow and blue so neighbouring labels are easier to tell apart.
			if (index % 2 == 0)
			{
				textMesh.color = Color.yellow;
			}
			else
			{
				textMesh.color = Color.blue;
			}
			// Triggers past the 38th key show "-" and have no key.
			var keyText = index < _keysToPress.Count ? _keysToPress[index].ToString() : "-";
			textMesh.text = _triggerCalls[index].name + ": [" + keyText + "]";
			_textObjects.Add(textMesh.gameObject);
			
			// Make sure that the text has no overlaps
			foreach (var text3D in textMeshList)
			{
				// Positions are compared in list order, so a shifted label can match a later entry
				// and shift again. Three triggers at one spot end at 0, -0.3 and -0.6.
				if (textMesh.transform.position == text3D)
				{
					textMesh.transform.position += Vector3.up * -0.3f;
				}
			}
			textMeshList.Add(textMesh.transform.position);
		}

		if (_keysToPress.Count < _triggerCalls.Count)
		{
			Debug.LogWarning("WARNING. Less shortcut keys than triggers!", this);
		}
	}

	private void Update()
	{
		// Labels are set every frame, so they reappear as soon as trailer mode turns off.
		Toggle3DText(!BuildManager.TrailerMode);
		for (var index = 0; index < _triggerCalls.Count; index++)
		{
			// Triggers without a key are skipped.
			if (index >= _keysToPress.Count)
			{
				continue;
			}
			if (Input.GetKeyDown(_keysToPress[index]))
			{
				ActivateTriggerFromList(index);
			}
		}
	}

	private void ActivateTriggerFromList(int i)
	{
		if (i > _triggerCalls.Count)
		{
			return;
		}
		_triggerCalls[i].Trigger(false);
	}
}
