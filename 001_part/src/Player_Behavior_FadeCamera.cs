/*
 * Drives the menu's full-screen fade image. After StartFadeOut is called, each update lerps the
 * image from transparent to opaque black over FadeOutDuration, then clears the flags and raises
 * DoneFading. A fade-in path lerps it back to transparent over FadeInDuration, stopping the
 * camera's shadow death effect first. Entering resets the timer and flags, and exiting makes the
 * image transparent again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player_Behavior_FadeCamera : Player_Behavior_Base {
	#region Events
	public delegate void VoidDelegate ();
	public VoidDelegate DoneFading;
	#endregion

	#region Color Changing Variables
	private float _colorTimer;
	private bool _fadeOut, _fadeIn;
	private readonly Color StartColor = new Color (0, 0, 0, 0);
	private readonly Color EndColor = new Color (0, 0, 0, 1);
	[Range (0, 10)] public float FadeOutDuration = .5f;													// In seconds
	private readonly float FadeInDuration = .1f;														// In seconds
	#endregion

	#region MasterClass Methods
	public Player_Behavior_FadeCamera (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}
	protected override void OnEnter (object passedObject) {
		ResetValues ();
	}
	protected override void OnExit () {
		Player_Manager.Instance.Common.MenuManager.FadeImage.color = StartColor;
	}
	protected override void OnUpdate () {
		// External gravity is zeroed on every update while this element is active.
		_playerCommon.ExternalGravityMultiplier = 0;
		// Fade-out takes priority, so fade-in runs only on frames with no fade-out pending.
		if (_fadeOut == true) {
			FadeOut ();
			return;
		}
		if (_fadeIn == true) {
			FadeIn ();
			}
		}

	#endregion

	#region Private Methods

	public void StartFadeOut () {
		_fadeOut = true;
	}

	private void FadeOut () {
		if (Player_Manager.Instance.Common.MenuManager == null) {
			Debug.LogError ("ERROR. Needs Canvas to work properly!");
			return;
		}
		if (_colorTimer < FadeOutDuration) {
			// The timer sets the blend fraction: with the default 0.5 s duration, 0.25 s in gives
			// alpha 0.5.
			Color newColor = Color.Lerp (StartColor, EndColor, _colorTimer / FadeOutDuration);
			Player_Manager.Instance.Common.MenuManager.FadeImage.color = newColor;
			_colorTimer += Time.deltaTime;
			return;
		}
		// Resetting clears _fadeOut, so later updates do nothing until StartFadeOut is called
		// again.
		ResetValues ();
		DoneFading ();
	}

	private void FadeIn () {
		if (_playerCamera.GetComponent<ShadowDeathEffect> () != null) {
			_playerCamera.GetComponent<ShadowDeathEffect> ().StopEffect ();
		}
		if (Player_Manager.Instance.Common.MenuManager == null) {
			Debug.LogError ("ERROR. Needs Canvas to work properly!");
			return;
		}
		if (_colorTimer < FadeInDuration) {
			Color newColor = Color.Lerp (EndColor, StartColor, _colorTimer / FadeInDuration);
			Player_Manager.Instance.Common.MenuManager.FadeImage.color = newColor;
			_colorTimer += Time.deltaTime;
			return;
		}
		// Reached once the fade-in time has passed; the timer and flags are left as they are here.
		GameplayGUIManager.Instance.HideGameGUI (false);
	}
	#endregion

	#region Utility Methods
	private void ResetValues () {
		_colorTimer = 0;
		_fadeOut = false;
		_fadeIn = false;
	}
	#endregion
}
