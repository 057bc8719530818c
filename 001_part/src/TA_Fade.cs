/*
 * Fades the screen through the player's ScreenFade when the action fires, using manual settings,
 * the standard fade-out, or a reset used as a fade-in. It can hide the game HUD first, and it
 * tells ScreenFade whether to show the HUD again once the fade completes. In the two standard
 * modes it can also pass a trigger for ScreenFade to call on completion. The expression-bodied
 * flags read ChooseWayToFade and drive both the branch taken in Trigger and which fields the
 * inspector shows.
 */
using FullInspector;
using UnityEngine;

public class TA_Fade : TriggerAction {

    [FullInspector.InspectorShowIf("_usingManual")]
    [FullInspector.InspectorIndent]
    public ScreenFade.Settings Settings;
    public FadeSettings ChooseWayToFade = FadeSettings.StandardFadeOut;
    public enum FadeSettings {Manual, StandardFadeOut, StandardFadeIn};
    public bool HideHudWhenFadingOut = true;
    public bool ShowHudWhenFadeHasCompleted = true;

    [FullInspector.InspectorIndent]
    [FullInspector.InspectorShowIf("_usingStandardFadeOut")]
    public bool StandardFadeInOnCompletion;
    [FullInspector.InspectorHideIf("_usingManual")]
    [FullInspector.InspectorIndent]
    public bool CallTriggerOnCompletion;
    [FullInspector.InspectorShowIf("_usingCallTriggerOnCompletion")]
    [FullInspector.InspectorIndent]
    public TriggerAbstract TriggerToCall;

    ScreenFade _screenFade;
    private bool _usingStandardFadeOut => ChooseWayToFade == FadeSettings.StandardFadeOut;
    private bool _usingStandardFadeIn => ChooseWayToFade == FadeSettings.StandardFadeIn;
    private bool _usingManual => ChooseWayToFade == FadeSettings.Manual;
    private bool _usingCallTriggerOnCompletion => CallTriggerOnCompletion && !_usingManual;

    public override float Trigger() {
        if (HideHudWhenFadingOut && GameplayGUIManager.Instance != null) {
            // HUD hiding runs before every fade mode, including the fade-in.
            GameplayGUIManager.Instance.HideGameGUI(true);
        }
        _screenFade = Player_Manager.Instance.Common.MenuManager.ScreenFade;

        if (_usingManual) {
            _screenFade.Fade(Settings);
        }
        else if (_usingStandardFadeOut) {
            _screenFade.StandardFade(StandardFadeInOnCompletion, CallTriggerOnCompletion ? TriggerToCall : null);
        }
        else {
            // StandardFadeIn ends up here, calling ResetFade with the completion trigger when one
            // is requested.
            _screenFade.ResetFade(CallTriggerOnCompletion ? TriggerToCall : null);
        }
        _screenFade.ToggleShowHudAfterFadeCompleted(ShowHudWhenFadeHasCompleted);
        return 0;
    }

    private void Setup() {
        _screenFade = Player_Manager.Instance.Common.MenuManager.ScreenFade;
    }
}
