/// <summary>
/// Sends the player to the respawn state only through ActivateTransitionExternal, because the base
/// condition it keeps returns false on every update.
/// </summary>
public class Player_Transition_ShadowSinkToDying : Player_Transition_Base {

    public Player_Transition_ShadowSinkToDying(Player_Common common) : base(common) { }
    
    protected override StateElementType GetStateElementType() {
        return StateElementType.Move;
    }

    protected override void ActivateTransition() {
        _playerManager.SetState(typeof(Player_State_Respawn), null);
    }

    public override void ActivateTransitionExternal() {
        ActivateTransition();
    }
}
