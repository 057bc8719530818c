/// <summary>
/// Reloads the current level through GameplayChanger when the reset-to-initial-checkpoint input is
/// pressed, polled each update by the base class.
/// </summary>
public class Player_Transition_ReloadLevel : Player_Transition_Base {

    public Player_Transition_ReloadLevel(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Disable;
    }

    protected override bool TransitionConditionsMet() {
        return _playerInput.GetResetInitialLevelCheckpointDown();
    }

    protected override void ActivateTransition() {
        GameplayChanger.ReloadCurrentLevel();
    }
}
