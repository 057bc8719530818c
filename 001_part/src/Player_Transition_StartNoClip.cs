/// <summary>
/// Enters the no-clip state on the debug enable input, but only when debug mode is on or no-clip
/// has been allowed. The base class polls this each update.
/// </summary>
public class Player_Transition_StartNoClip : Player_Transition_Base {

    public Player_Transition_StartNoClip(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Misc;
    }

    protected override bool TransitionConditionsMet() {
        return (DebugChanger.DEBUG_MODE || DebugChanger.CanEnableNoClip) && _playerManager.Common.PlayerInput.GetDebugNoClipEnableDown();
    }

    protected override void ActivateTransition() {
        _playerManager.SetState(typeof(Player_State_NoClip), null);
    }
}
