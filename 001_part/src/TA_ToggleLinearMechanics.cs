/*
 * Calls Activate, Deactivate or Toggle on linear-mechanic toggles listed in three lists when
 * triggered. The lists run in the order activate, deactivate, then toggle, and null entries are
 * skipped.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class TA_ToggleLinearMechanics : TriggerAction {

    [InspectorTooltip("Choose which linear mechanics to activate.")]
    public List<LM_Toggle_Abstract> MechanicsToActivate = new List<LM_Toggle_Abstract>();
    [InspectorTooltip("Choose which linear mechanics to deactivate.")]
    public List<LM_Toggle_Abstract> MechanicsToDeactivate = new List<LM_Toggle_Abstract>();
    [InspectorTooltip("Choose which linear mechanics to toggle. Eg., if the object is 'off' it will be set to 'on'.")]
    public List<LM_Toggle_Abstract> MechanicsToToggle = new List<LM_Toggle_Abstract>();

    public override float Trigger() {

        // The order matters for a mechanic listed more than once. For example, one in both the
        // activate and toggle lists is activated, then toggled.
        if(MechanicsToActivate.Count > 0) {
            foreach(var item in MechanicsToActivate) {
                if(item != null) {
                    item.Activate();
                }
            }
        }
        // A mechanic in both the activate and deactivate lists ends deactivated, since this list
        // runs second.
        if(MechanicsToDeactivate.Count > 0) {
            foreach(var item in MechanicsToDeactivate) {
                if(item != null) {
                    item.Deactivate();
                }
            }
        }

        if(MechanicsToToggle.Count > 0) {
            foreach(var item in MechanicsToToggle) {
                if(item != null) {
                    item.Toggle();
                }
            }
        }

        return 0;
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
