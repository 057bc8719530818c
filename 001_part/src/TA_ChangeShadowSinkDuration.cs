/*
 * Writes a static shadow-sink duration multiplier that stays in effect globally until another
 * trigger changes it.
 */
using UnityEngine;

public class TA_ChangeShadowSinkDuration : TriggerAction {

    [FullInspector.InspectorRange(0.1f, 1f)]
    public float ShadowSinkDurationMultiplier = 1;

    public override float Trigger() {
        Player_State_ShadowSinking.ShadowSinkDurationMultiplier = ShadowSinkDurationMultiplier;
        return 0;
    }
}
