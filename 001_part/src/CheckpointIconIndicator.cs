/*
 * Shows a radial checkpoint icon that fills over 0.85 seconds and then hides itself. It turns
 * white when a checkpoint save succeeds and red when the save conditions fail.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckpointIconIndicator : MonoBehaviour
{
	public Image MyImage;

	private bool _currentlyActive;

	private float _fill;

	private Color _successOngoingSaveColor = Color.white;

	private Color _failureColor = Color.red;

	private readonly float RadialDuration = 0.85f;

	private void Start()
	{
		ToggleCheckpoint(active: false);
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
	/// disabled indicator.
	/// </summary>
	private void OnEnable()
	{
		SaveManager.OnSavingCheckpointSuccess += EnableCheckpointSuccessIndicator;
		SaveCondition_Base.OnSavingCheckpointFailure += EnableCheckpointFailureIndicator;
	}

	private void OnDisable()
	{
		SaveManager.OnSavingCheckpointSuccess -= EnableCheckpointSuccessIndicator;
		SaveCondition_Base.OnSavingCheckpointFailure -= EnableCheckpointFailureIndicator;
	}

	private void ToggleCheckpoint(bool active)
	{
		if (MyImage != null)
		{
			// Each show resets the fill, so a new event in mid-animation restarts the ring.
			_fill = 0f;
			// In trailer mode the icon stays hidden whatever is requested.
			if (BuildManager.TrailerMode)
			{
				MyImage.enabled = false;
				_currentlyActive = false;
			}
			else if (active)
			{
				MyImage.enabled = true;
				_currentlyActive = true;
			}
			else
			{
				MyImage.enabled = false;
				_currentlyActive = false;
			}
		}
	}

	private void EnableCheckpointSuccessIndicator()
	{
		if (MyImage != null)
		{
			MyImage.color = _successOngoingSaveColor;
			ToggleCheckpoint(active: true);
		}
	}

	private void EnableCheckpointFailureIndicator()
	{
		if (MyImage != null)
		{
			MyImage.color = _failureColor;
			ToggleCheckpoint(active: true);
		}
	}

	private void Update()
	{
		if (_currentlyActive)
		{
			Fill();
		}
	}

	private void Fill()
	{
		// Fill rises by deltaTime / 0.85 each frame; at 60 fps that is about 0.0196, so the ring
		// completes in roughly 51 frames and the icon hides.
		_fill += 1f / RadialDuration * Time.deltaTime;
		MyImage.fillAmount = _fill;
		if (_fill >= 1f)
		{
			ToggleCheckpoint(active: false);
		}
	}
}
