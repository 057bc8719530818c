/*
 * Respawns the player when the camera drops below the scene kill height, unless trailer mode is on
 * or a sink or respawn is already under way. Activation hides the game GUI, then either fades out
 * and respawns once the fade finishes, or respawns at once when no fade exists. isUnderYPos
 * latches the condition so it fires once until the respawn clears it.
 */
using UnityEngine;

public class Player_Transition_BackupKillWhenBelowYPosition : Player_Transition_Base {

    #region PRIVATE VARIABLES
    private bool isUnderYPos;
    private ScreenFade _screenFade;
    private ScreenFade.Settings _screenFadeSettings;
    #endregion

    #region OVERRIDES
    public Player_Transition_BackupKillWhenBelowYPosition(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Disable;
    }

    protected override void OnEnter() {
        _screenFade = Player_Manager.Instance.Common.MenuManager.ScreenFade;
        _screenFadeSettings = Player_Manager.Instance.Common.PlayerAdvancedSettings.KillzoneFadeOutSettings;
    }

    protected override bool TransitionConditionsMet() {

        if (BuildManager.TrailerMode) return false;
        if (_playerManager.CurrentlySinkingOrRespawning) return false;

        if (_playerCameraTransform.position.y < Killzone.SCENE_KILL_Y_POSITION && !isUnderYPos) {
            isUnderYPos = true;
            CustomDebug.Log("Player killed by being below Y position: " + Killzone.SCENE_KILL_Y_POSITION, DebugType.State);
            return true;
        }
        return false;
    }

    protected override void ActivateTransition() {
        GameplayGUIManager.Instance.HideGameGUI(true);

        if (_screenFade != null) {
            _screenFade.Fade(_screenFadeSettings);
            // Subscribed after the fade starts. SetToRespawnState unsubscribes itself, so a later
            // fade does not trigger another respawn.
            _screenFade.DoneFading += SetToRespawnState;
        }
        else {
            SetToRespawnState();
        }
    }

    private void SetToRespawnState() {
        if (_screenFade != null) _screenFade.DoneFading -= SetToRespawnState;
        isUnderYPos = false;
        _playerManager.SetState(typeof(Player_State_Respawn), null);
    }
    #endregion
}
