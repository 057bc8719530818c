/*
 * When enabled, it takes the scene list from the Loading_RootManager in the scene and creates one
 * button per non-empty name, with alternating colors. When disabled, it destroys those buttons.
 * GetAllScenesFromBuildSettings is a separate static helper that builds a name list from the build
 * settings instead.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneSelectionMenuList : MonoBehaviour
{
	public Transform ContentTransform;
	public GameObject ButtonPrefab;

	private List<GameObject> _allItems = new List<GameObject>();

	public Color ButtonColor1;
	public Color ButtonColor2;
	/// <summary>
	/// Not reset by ClearAllItems, so alternation carries over between openings. With three buttons
	/// made the first time, the next opening starts at 3 and uses ButtonColor2 first. Skipped empty
	/// names do not advance it.
	/// </summary>
	private int _colorIndex;

	private string[] _allScenes;

	void OnEnable()
	{
		FindAllScenesInSequence();
	}

	void OnDisable()
	{
		ClearAllItems();
	}

	void ClearAllItems()
	{
		for (int i = 0; i < _allItems.Count; i++)
		{
			Destroy(_allItems[i]);
		}

		_allItems.Clear();
	}

	void FindAllScenesInSequence()
	{
		_allScenes = GetAllScenesInSequence();

		for (int i = 0; i < _allScenes.Length; i++)
		{
			PopulateList(_allScenes[i], i);
		}
	}

	void PopulateList(string sceneName, int index)
	{
		// The index is still passed for names that are kept, so SequenceIndex matches the position
		// in the source list, not the button's order on screen.
		if (sceneName == "") return;

		GameObject buttonObj = Instantiate<GameObject>(ButtonPrefab);
		SceneSelectionButton sceneButton = buttonObj.GetComponent<SceneSelectionButton>();

		sceneButton.ScenePath = sceneName;
		sceneButton.SequenceIndex = index;
		sceneButton.MyButton.image.color = (_colorIndex % 2 == 0) ? ButtonColor1 : ButtonColor2;
		sceneButton.SceneSelectionMenuList = this;

		buttonObj.transform.SetParent(ContentTransform);
		// SetParent keeps world scale by default, which can distort the local scale under a scaled
		// parent, so it is reset here.
		buttonObj.transform.localScale = Vector3.one;
		_allItems.Add(buttonObj);
		_colorIndex++;
	}

	/// <summary>
	/// Returns one entry per build index, using the file name without its extension. The active
	/// scene's entry is replaced with an empty string, so the length still equals the build count
	/// and indices stay aligned. PopulateList skips those empty entries.
	/// </summary>
	public static string[] GetAllScenesFromBuildSettings()
	{
		int N = SceneManager.sceneCountInBuildSettings;

		string[] scenes = new string[N];

		for (int i = 0; i < N; i++)
		{
			string scene = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));
			if (scene == SceneManager.GetActiveScene().name)
			{
				scenes[i] = "";
			}
			else
			{
				scenes[i] = scene;
			}

		}

		return scenes;
	}

	string[] GetAllScenesInSequence()
	{
		Loading_RootManager manager = FindObjectOfType<Loading_RootManager>();
		if (manager == null)
		{
			// With no manager, the list is empty and no buttons are made.
			return new string[0];
		}
		else
		{
			return manager.CurrentReadOnlyScenes.ToArray();
		}
	}
}
