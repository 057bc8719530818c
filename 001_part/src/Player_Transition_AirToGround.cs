/*
 * Returns the player to the previous state as soon as the shared common object reports grounded.
 * Just before that it raises OnPlayerLand with the absolute vertical velocity recorded in
 * LateUpdate as the impact.
 */
using UnityEngine;

public class Player_Transition_AirToGround : Player_Transition_Base {

    public static event Player_Behavior_StandardJump.PlayerLand OnPlayerLand;

    public Player_Transition_AirToGround(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Airborne;
    }

    protected override bool TransitionConditionsMet() {
        return _playerCommon.IsGrounded;
    }

    protected override void ActivateTransition() {
        OnPlayerLand?.Invoke(Mathf.Abs(Player_Manager.Instance.Common.LateUpdateVelocity.y));

        _playerManager.SetStateToPrevious();
    }
}
