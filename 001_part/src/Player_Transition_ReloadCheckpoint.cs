/// <summary>
/// Sends the player to the respawn state when activated. Its condition always returns false, so the
/// base update loop does not trigger it.
/// </summary>
public class Player_Transition_ReloadCheckpoint : Player_Transition_Base {

    public Player_Transition_ReloadCheckpoint(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Disable;
    }

    protected override bool TransitionConditionsMet() {
        return false;
    }

    protected override void ActivateTransition() {
        _playerManager.SetState(typeof(Player_State_Respawn), null);
    }
}
