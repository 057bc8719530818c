using UnityEngine;

/// <summary>
/// Shadow-sinking players who press jump at a spot ahead with partly lit floor and solid ground
/// below vault onto it.
/// </summary>
public class Player_Transition_ShadowSinkToVault : Player_Transition_Base
{
    /*** PHYSICS ***/
    private float CHECK_DISTANCE = 1f;
    private float SPHERE_CAST_RADIUS = 0.2f;
    private float SPHERE_CAST_DISTANCE = 2f;

    /// <summary>
    /// One VaultData is reused. Each successful check overwrites EdgeTopPosition, and the same
    /// object is handed to SetState.
    /// </summary>
    private Player_Behavior_Vaulting.VaultData VaultData = new Player_Behavior_Vaulting.VaultData();

    /*** PUBLIC METHODS ***/

    // Constructor
    public Player_Transition_ShadowSinkToVault(Player_Common common) : base(common) { }

    /*** PROTECTED METHODS ***/

    protected override StateElementType GetStateElementType()
    {
        return StateElementType.Misc;
    }

    // There is somewhere to vault onto and the player presses jump. Enter vaulting, i.e. shadow sink to vault
    protected override bool TransitionConditionsMet()
    {
        // The points in front of the player must not all be in shadow. Also check if the player is pressing jump to vault onto somewhere new
        if (!_playerShadowFinder.AreAllFloorPointsInShadow(_playerBodyTransform.forward * _playerMovementSettings.VaultCheckDistance))
        {
            if(_playerInput.GetJumpDown())
            {
                // Cast a sphere cast to see if there is anywhere to vault onto
                RaycastHit hit;
                // Starts at camera height, pushed forward, and casts a 0.2 radius sphere 2 units
                // down the body's up axis. Mask 1 selects only layer 0.
                if(Physics.SphereCast(_playerCameraTransform.position + _playerBodyTransform.forward * _playerMovementSettings.VaultCheckDistance
                    , SPHERE_CAST_RADIUS, -_playerBodyTransform.up, out hit, SPHERE_CAST_DISTANCE, 1, QueryTriggerInteraction.Ignore))
                {
                    VaultData.EdgeTopPosition = hit.point;
                    return true;
                }
            }
        }

        return false;
    }

    protected override void ActivateTransition()
    {
        _playerManager.SetState(typeof(Player_State_Vaulting), VaultData);
    }
}
