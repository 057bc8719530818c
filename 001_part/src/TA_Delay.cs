/*
 * Does nothing itself and returns Delay, while the other actions here return 0.
 */
using UnityEngine;

public class TA_Delay : TriggerAction {
    public float Delay;
    public override float Trigger() {
        return Delay;
    }
}
