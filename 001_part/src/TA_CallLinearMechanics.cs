/*
 * Calls Activate, Deactivate or Toggle on a linked LM_Toggle_Abstract when the action fires, and
 * does nothing when no target is set.
 */
using UnityEngine;

public class TA_CallLinearMechanics : TriggerAction {
    public LM_Toggle_Abstract LMToCall;
    public TriggerCondition SetTo = TriggerCondition.Toggle;

    public enum TriggerCondition {
        Activate,
        Deactivate,
        Toggle
    }

    public override float Trigger() {
        if (LMToCall == null) {
            return 0;
        }
        if (SetTo == TriggerCondition.Toggle) {
            LMToCall.Toggle();
        }
        else if (SetTo == TriggerCondition.Activate) {
            LMToCall.Activate();
        }
        else {
            // Any value other than Toggle or Activate ends up here.
            LMToCall.Deactivate();
        }
        return 0;
    }
}
