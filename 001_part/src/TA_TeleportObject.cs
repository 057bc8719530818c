/*
 * Moves ObjectToTeleport to PositionToTeleportTo's world position, and copies its rotation too
 * when SetRotation is set.
 */
using UnityEngine;

public class TA_TeleportObject : TriggerAction {
    public Transform ObjectToTeleport;
    public Transform PositionToTeleportTo;
    public bool SetRotation;

    public override float Trigger() {

        ObjectToTeleport.position = PositionToTeleportTo.position;

        if(SetRotation) {
            ObjectToTeleport.rotation = PositionToTeleportTo.rotation;
        }
        return 0;
    }

}
