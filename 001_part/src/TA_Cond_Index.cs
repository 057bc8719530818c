/*
 * Guards a trigger by comparing an Index value against a fixed int or a second Index. When the
 * comparison fails, it cancels TriggerToStop with a rewind and can fire a separate feedback
 * trigger. When the comparison holds, it does nothing and the trigger carries on.
 */
using FullInspector;
using UnityEngine;

public class TA_Cond_Index : TriggerAction {
    
    [InspectorHeader("Settings and References:")]
    [InspectorTooltip("If the condition is not met, this Trigger will be cancelled.")]
    public TriggerAbstract TriggerToStop;
    [InspectorTooltip("Use another Index value to check against, instead of specifying a manual int.")]
    public bool UseOtherIndex;

    [InspectorDivider]
    [InspectorHeader("Condition:")]
    [InspectorTooltip("Index to check with. Basically the 'A'-part of ex. 'A <= B'.")]
    public Index IndexToCheckWith;
    [InspectorTooltip(
        "The index is checked against the int (or other index). If this condition is met, the Trigger continues. If not, the Trigger is cancelled.")]
    public ConditionType Is;
    [InspectorTooltip(
        "Value to check against. Basically the 'B'-part of ex. 'A <= B'.")]
    [InspectorHideIf("UseOtherIndex")]
    public int IntToCheckAgainst;
    [InspectorTooltip(
        "Index value to check against. Basically the 'B'-part of ex. 'A <= B'.")]
    [InspectorShowIf("UseOtherIndex")]
    public Index IndexToCheckAgainst;

    public bool CallTriggerIfConditionIsNotMet;
    [InspectorShowIf("CallTriggerIfConditionIsNotMet")]
    [InspectorTooltip("If the condition is not met but you still want to call a trigger to give feedback.")]
    public TriggerAbstract TriggerToCallIfConditionIsNotMet;

    public enum ConditionType {EqualTo, NotEqualTo, HigherThan, LowerThan, EqualOrHigherThan, EqualOrLowerThan}

    public override float Trigger() {
        // For example, IndexToCheckWith 3, Is EqualOrLowerThan and IntToCheckAgainst 5 give 3 <=
        // 5, which is true, so nothing is cancelled.
        if (!CheckCondition()) {
            // Didn't meet condition - Cancel this trigger
            if (TriggerToStop != null) {
                // Passes true, the same flag that TA_CallTrigger forwards as ResetTrigger.
                TriggerToStop.CancelTrigger(true);
            }
            if (CallTriggerIfConditionIsNotMet) {
                TriggerToCallIfConditionIsNotMet.Trigger();
            }
        }
        return 0;
    }

    private bool CheckCondition() {
        int indexWithValue = IndexToCheckWith.Value;
        // Both sides are read on every call, so the comparison always uses the current Index
        // values.
        int checkAgainst = UseOtherIndex ? IndexToCheckAgainst.Value : IntToCheckAgainst;
        
        if (Is == ConditionType.EqualTo) {
            return indexWithValue == checkAgainst;
        }
        if (Is == ConditionType.NotEqualTo) {
            return indexWithValue != checkAgainst;
        }
        if (Is == ConditionType.EqualOrHigherThan) {
            return indexWithValue >= checkAgainst;
        }
        if (Is == ConditionType.EqualOrLowerThan) {
            return indexWithValue <= checkAgainst;
        }
        if (Is == ConditionType.HigherThan) {
            return indexWithValue > checkAgainst;
        }
        // Five of the six ConditionType values return above, so only LowerThan reaches this line.
        return indexWithValue < checkAgainst; // LowerThan
    }

}
