/// <summary>
/// Switches to the airborne state whenever the player is not grounded. Its Update checks grounding
/// directly, the same test that TransitionConditionsMet returns.
/// </summary>
public class Player_Transition_GroundToAir : Player_Transition_Base {

    public Player_Transition_GroundToAir(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Airborne;
    }

    protected override void OnUpdate() {
        if (!_playerCommon.IsGrounded) {
            ActivateTransition();
        }
    }

    protected override bool TransitionConditionsMet() {
        return !_playerCommon.IsGrounded;
    }

    protected override void ActivateTransition() {
        _playerManager.SetState(typeof(Player_State_Airborne), null);
    }
}
