/*
 * Sets the grounded-condition flag for the Dex checkpoint when triggered, and clears it again when
 * this component is destroyed.
 */
using UnityEngine;

public class TA_ToggleGroundedCheckpointCondition : TriggerAction {
    public bool DisableGroundedConditionForCheckpointInDex = true;

    public override float Trigger() {
        SaveCondition_Player.ToggleGroundedConditionForDex(DisableGroundedConditionForCheckpointInDex);

        return 0;
    }

    void OnDestroy() {
        SaveCondition_Player.ToggleGroundedConditionForDex(false);
    }

}
