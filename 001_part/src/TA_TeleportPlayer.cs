/*
 * Moves the player body to a target transform and can also reset the player's facing. It always
 * snaps the player to the ground and resets the scene's kill height afterwards, even when no
 * target is set.
 */
using UnityEngine;

public class TA_TeleportPlayer : TriggerAction {
    public Transform PositionToTeleportTo;
    public bool SetRotation;

    public override float Trigger() {
        if(Player_Manager.Instance.Common != null && PositionToTeleportTo != null) {
            Player_Manager.Instance.Common.PlayerBodyTransform.position = PositionToTeleportTo.position;
        }
        // The body is unparented first. With no parent, the local rotation set next is the same as
        // the world rotation. The camera's local rotation and position are then zeroed to line up
        // with the body.
        if(SetRotation && PositionToTeleportTo != null) {
            Player_Manager.Instance.Common.PlayerBodyTransform.parent = null;
            Player_Manager.Instance.Common.SetCharacterLocalRotation(PositionToTeleportTo.rotation);
            Player_Manager.Instance.Common.SetCameraLocalRotation(Quaternion.Euler(Vector3.zero));
            Player_Manager.Instance.Common.PlayerCameraTransform.localPosition = Vector3.zero;
        }

        Player_Manager.Instance.SnapPlayerToGround();

        Killzone.ResetSceneKillYPosition();

        return 0;
    }
}
