/// <summary>
/// Resets all player settings with the flag set to true when activated. It has no condition of its
/// own, so only a call to ActivateTransitionExternal runs it.
/// </summary>
public class Player_Transition_RespawnToStandard : Player_Transition_Base {

    public Player_Transition_RespawnToStandard(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Disable;
    }

    public override void ActivateTransitionExternal() {
        ActivateTransition();
    }

    protected override void ActivateTransition() {
        _playerManager.Common.ResetAllPlayerSettings(true);
    }
}
