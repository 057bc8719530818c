/*
 * Moves a RawImage's color from StartColor to EndColor over Duration, holds it for HoldForSeconds,
 * and then ends the fade. Ending can chain the standard fade-in from the reached color, call a
 * completion trigger, and raise DoneFading. StandardFade starts from the standard fade-out
 * settings, and Fade(settings) starts any custom settings. Update drives all progress.
 */
using FullInspector;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFade : BaseBehavior
{
	public delegate void VoidDelegate();
	public VoidDelegate DoneFading;
    public RawImage Image;

	private bool _shouldShowHudAfterFadeCompleted = true;

	public bool CurrentlyFading { get; private set; }

	public Settings StandardFadeOut;
	public Settings StandardFadeIn;

	/// <summary>
	/// Settings is a struct, so this field holds a copy. The flags set by StandardFade change only
	/// this copy, not the StandardFadeOut field.
	/// </summary>
	Settings _currentSettings;
	float _timePassedSinceTrigger;
	float _currentWeight;
	Color _newColor;

    void Update()
    {
        if (CurrentlyFading)
        {
            _timePassedSinceTrigger += Time.deltaTime;

			// An instant fade jumps to EndColor on the first frame but still waits out
			// TotalDuration before ending.
			if(_currentSettings.Instant)
			{
				FadeWithWeight(1f);
			}
			else
			{
				// With Duration 2 and 1 s elapsed, the weight is 0.5. It stays at 1 during the
				// hold. A Duration of 0 divides a positive time by zero, giving infinity, which
				// clamps to 1.
				_currentWeight = Mathf.Clamp01(_timePassedSinceTrigger / _currentSettings.Duration);
				FadeWithWeight(_currentWeight);
			}

			// The check runs after this frame's color is applied, so the final color comes from
			// the last frame's weight.
			if (_timePassedSinceTrigger >= _currentSettings.TotalDuration)
            {
                EndFade();
            }
        }
    }

	void FadeWithWeight(float weight)
	{
		_newColor = Color.Lerp(_currentSettings.StartColor, _currentSettings.EndColor, weight);
		Image.color = _newColor;
	}

    // FOR ANY STANDARD FADES
    public void StandardFade(bool fadeInOnCompletion = true, TriggerAbstract TriggerToCall = null)
    {
        _currentSettings = StandardFadeOut;
        _currentSettings.StandardFadeInOnCompletion = fadeInOnCompletion;

		// Without a trigger argument, the copy keeps whatever completion trigger and flag
		// StandardFadeOut already had.
		if(TriggerToCall != null)
		{
			_currentSettings.TriggerToCallOnCompletion = TriggerToCall;
			_currentSettings.CallTriggerOnCompletion = true;
		}

        Fade();
    }

	// FOR CUSTOM FADES
    public void Fade(ScreenFade.Settings settings)
    {
        _currentSettings = settings;

        CurrentlyFading = true;
        _timePassedSinceTrigger = 0f;
    }

    // PRIVATE METHODS

    private void Fade()
    {
        CurrentlyFading = true;
        _timePassedSinceTrigger = 0f;
    }

    void EndFade()
    {
        CurrentlyFading = false;
        _timePassedSinceTrigger = 0f;
        _currentWeight = 0f;
        // Captured before ResetFade replaces the current settings, so the completion trigger comes
        // from the fade that just ended, not from the chained fade-in.
        Settings endedSettings = _currentSettings;

		if(_currentSettings.StandardFadeInOnCompletion)
		{
			ResetFade();
		}

		if (endedSettings.CallTriggerOnCompletion && endedSettings.TriggerToCallOnCompletion != null)
        {
            endedSettings.TriggerToCallOnCompletion.Trigger(false);
        }

        // Raised after any chained fade-in has started, so CurrentlyFading can already be true
        // again when listeners run.
        if (DoneFading != null)
        {
            DoneFading();
        }
    }

    public void ResetFade(TriggerAbstract TriggerToCall = null)
    {
        // THIS IS MORE OR LESS ONLY FOR FADE OUTS
        StandardFadeIn.StartColor = _currentSettings.EndColor;
        _currentSettings = StandardFadeIn;
		if(TriggerToCall != null)
		{
			_currentSettings.TriggerToCallOnCompletion = TriggerToCall;
			_currentSettings.CallTriggerOnCompletion = true;
		}

        Fade();

		// The HUD call happens as the fade-in starts, not when it completes. It is skipped if the
		// flag is off, no GUI manager exists, or a WakeUpEventManager is present.
		if(_shouldShowHudAfterFadeCompleted && GameplayGUIManager.Instance != null)
		{
			// Returning here only skips the HUD call, because Fade() has already started the
			// fade-in.
			if(FindObjectOfType<WakeUpEventManager>() != null) return;
			GameplayGUIManager.Instance.HideGameGUI(false);
		}
    }

	public void ToggleShowHudAfterFadeCompleted(bool show)
	{
		_shouldShowHudAfterFadeCompleted = show;
	}

	[System.Serializable]
    public struct Settings
    {
        public bool Instant;

		[InspectorIndent]
		[InspectorHideIf("Instant")]
		public float Duration;

		public float TotalDuration
		{
			get
			{
				// Still includes Duration when Instant is set, even though the inspector hides
				// that field.
				return Duration + HoldForSeconds;
			}
		}

		public float HoldForSeconds;

        public Color StartColor;
        public Color EndColor;

        public bool StandardFadeInOnCompletion;
        public bool CallTriggerOnCompletion;

		[InspectorShowIf("CallTriggerOnCompletion")]
		[InspectorIndent]
		public TriggerAbstract TriggerToCallOnCompletion;
    }
}
