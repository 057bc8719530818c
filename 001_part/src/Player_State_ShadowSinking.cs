/*
 * Player state for sinking into shadow: movement, look, gravity and sleep keep running alongside
 * the camera sink, and a transition leads to dying. On entry it starts the shadow death effect.
 * When a screen fade exists, it chains the sink's DoneSinking to StartFadeOut and the fade's
 * DoneFading to the death transition. OnExit removes both handlers.
 */
using UnityEngine;

public class Player_State_ShadowSinking : Player_State_Base
{
    [HideInInspector]
    public static float ShadowSinkDurationMultiplier = 1f;

    private Player_Behavior_CameraSink _cameraSinkBehavior;
    private Player_Transition_ShadowSinkToDying _deathTransition;
    private Player_Behavior_FadeCamera _fadeCamera;
    private ScreenFade _screenFade;

    private bool _fadeOutStarted;

    protected override void SetupPlayerBehaviors()
    {
    	_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardMove));
    	_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardLook));
    	_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardGravity));
    	_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ApplySleep));
    	_cameraSinkBehavior = (Player_Behavior_CameraSink)_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_CameraSink));
    }

    protected override void SetupPlayerTransitions()
    {
    	_deathTransition = (Player_Transition_ShadowSinkToDying)_stateUtilities.AddStateElementOfType(typeof(Player_Transition_ShadowSinkToDying));
    }

    protected override void OnEnter()
    {
    	_playerCommon.ShadowDeathEffect.enabled = true;
    	_playerCommon.ShadowDeathEffect.StartEffect();
    	_fadeOutStarted = false;
    	_screenFade = _playerCommon.MenuManager.ScreenFade;

    	// Without a screen fade no handlers are attached, so neither the fade nor the death
    	// transition is started from this state.
    	if (_screenFade == null)
    	{
    		return;
    	}

    	_cameraSinkBehavior.DoneSinking += StartFadeOut;
    	_screenFade.DoneFading += _deathTransition.ActivateTransitionExternal;
    }

    protected override void OnExit()
    {
    	if (_cameraSinkBehavior.DoneSinking != null)
    	{
    		_cameraSinkBehavior.DoneSinking -= StartFadeOut;
    	}

    	if (_screenFade != null && _screenFade.DoneFading != null)
    	{
    		_screenFade.DoneFading -= _deathTransition.ActivateTransitionExternal;
    	}
    }

    private void StartFadeOut()
    {
    	// DoneSinking fires every frame once sinking ends, so this flag starts the fade only once
    	// per entry.
    	if (_fadeOutStarted || _screenFade == null)
    	{
    		return;
    	}

    	_screenFade.Fade(_playerCommon.PlayerAdvancedSettings.ShadowSinkFadeOutSettings);
    	_fadeOutStarted = true;
    }
}
