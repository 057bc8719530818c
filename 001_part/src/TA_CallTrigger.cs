/*
 * Starts, pauses or toggles another trigger when this action fires, and can rewind it. The target
 * is the TriggerToCall field or, with UseIndex, an entry of TriggersToCall picked by IndexUsed.
 */
using System.Collections.Generic;
using FullInspector;

public class TA_CallTrigger : TriggerAction {
    public bool UseIndex;
    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public Index IndexUsed;
    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public List<TriggerAbstract> TriggersToCall = new List<TriggerAbstract>();
    [InspectorIndent]
    [InspectorHideIf("UseIndex")]
    [InspectorTooltip("Drag in a trigger here that you want to set. Can be used for recursion.")]
    public TriggerAbstract TriggerToCall;
    [InspectorTooltip("Rewinds the trigger back to the first trigger action.")]
    public bool ResetTrigger;
    public TriggerCondition SetTriggerTo;
    public enum TriggerCondition {StartOrContinue, Pause, Toggle}
    public override float Trigger() {
        if (UseIndex) {
            // The picked entry overwrites TriggerToCall, so it stays stored even after UseIndex is
            // turned off.
            TriggerToCall = this.UseListItemUsingIndex(TriggersToCall, IndexUsed);
        }
        if (TriggerToCall == null) {
            return 0;
        }
        // A target that reports CanTrigger as false is skipped without any call.
        if (!TriggerToCall.CanTrigger) {
            return 0;
        }
        // ResetTrigger is passed to whichever of the three calls runs.
        if (SetTriggerTo == TriggerCondition.StartOrContinue) {
            TriggerToCall.Trigger(ResetTrigger);
        }
        else if (SetTriggerTo == TriggerCondition.Pause) {
            TriggerToCall.CancelTrigger(ResetTrigger);
        }
        else {
            TriggerToCall.ToggleTrigger(ResetTrigger);
        }
        return 0;
    }
}
