using UnityEngine;

public class Player_Transition_StartShadowSinking : Player_Transition_Base
{
    public Player_Transition_StartShadowSinking(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType()
    {
        return StateElementType.Move;
    }

    // When the player is moving into the ground and all the points below the player are in shadow, transition to ShadowSinking
    protected override bool TransitionConditionsMet()
    {
        // The player needs to move toward the slope
        return Vector3.Dot(_playerRigidbody.velocity.normalized, _playerCommon.GroundContactNormal) <= 0.0001f
            && _playerShadowFinder.AllFloorPointsAreInShadow;
    }

    protected override void ActivateTransition()
    {
        _playerManager.SetState(typeof(Player_State_ShadowSinking), null);
    }
}
