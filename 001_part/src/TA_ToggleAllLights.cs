/*
 * Sets, clears or flips the enabled flag of Light components, both under a parent object and in an
 * extra list. Lights under the parent are skipped when they appear in Exceptions or carry a tag
 * listed in ExceptionTags. The lights under the parent are searched again on every trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class TA_ToggleAllLights : TriggerAction {

    public TA_ToggleGameObject.ActiveState SetLightsTo = TA_ToggleGameObject.ActiveState.Toggle;
    public List<Light> ExtraLightsToToggle = new List<Light>();
    public List<Light> Exceptions = new List<Light>();
    public List<string> ExceptionTags = new List<string>();
    public Transform AllLightsParentObject;
    Light[] _allLights;

    /// <summary>
    /// Passing true includes lights on inactive objects, so they can be switched ahead of being
    /// shown.
    /// </summary>
    void FindAllLights() {
        _allLights = AllLightsParentObject.GetComponentsInChildren<Light>(true);
    }

    public override float Trigger() {
        FindAllLights();

        ToggleAllLights(SetLightsTo);
        ToggleExtraLights(SetLightsTo);
        return 0;
    }

    void ToggleAllLights(TA_ToggleGameObject.ActiveState toggleState) {

        for(int i = 0; i < _allLights.Length; i++) {
            // Exceptions are matched by reference, or by an exact tag string.
            if(Exceptions.Contains(_allLights[i]) || ExceptionTags.Contains(_allLights[i].tag)) {
                continue;
            }
            // Only the Light component's enabled flag changes, not its GameObject. Under Toggle,
            // each light is flipped from its own current state.
            if(toggleState == TA_ToggleGameObject.ActiveState.Activate) {
                _allLights[i].enabled = true;
            }
            else if(toggleState == TA_ToggleGameObject.ActiveState.Deactivate) {
                _allLights[i].enabled = false;
            }
            else {
                _allLights[i].enabled = !_allLights[i].enabled;
            }
        }
    }
    /// <summary>
    /// Extra lights are not checked against Exceptions or ExceptionTags. Under Toggle, a light that
    /// is both under the parent and in this list is flipped twice and ends unchanged.
    /// </summary>
    void ToggleExtraLights(TA_ToggleGameObject.ActiveState toggleState) {
        for(int i = 0; i < ExtraLightsToToggle.Count; i++) {
            if(toggleState == TA_ToggleGameObject.ActiveState.Activate) {
                ExtraLightsToToggle[i].enabled = true;

            }
            else if(toggleState == TA_ToggleGameObject.ActiveState.Deactivate) {
                ExtraLightsToToggle[i].enabled = false;
            }
            else {
                ExtraLightsToToggle[i].enabled = !ExtraLightsToToggle[i].enabled;
            }
        }
    }
}
