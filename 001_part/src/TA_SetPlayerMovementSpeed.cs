/*
 * Sets the player's level-specific movement multiplier to SpeedMultiplier and logs the value.
 */
using UnityEngine;

public class TA_SetPlayerMovementSpeed : TriggerAction {


    public float SpeedMultiplier = 1.25f;

    public override float Trigger() {
        Debug.Log("TA_SetPlayerMovementSpeed: " + SpeedMultiplier);
        Player_Manager.Instance.Common.LevelSpecificMovementMultiplier = SpeedMultiplier;

        return 0;
    }
}
