/*
 * Flips the enabled flag of a list of Light components after a delay. When UseSpawnedObjects is
 * set, the list is rebuilt on each trigger from the objects spawned by another TriggerAction. In
 * that case, the first Light found in each spawned object's hierarchy is used.
 */
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class TA_ToggleLightComponent : TriggerAction {

    [InspectorTooltip("Drag in here which Trigger Action you want to search through for spawned objects.")]
    [InspectorShowIf("UseSpawnedObjects")]
    public TriggerAction TriggerActionThatSpawns;
    [InspectorTooltip("If 'true': Ignore and 'Objects To Activate'. Instead use 'Trigger Action That Spawns'.")]
    public bool UseSpawnedObjects;
    [InspectorHideIf("UseSpawnedObjects")]
    public List<Light> LightsToToggle = new List<Light>();
    public float Delay;

    public override float Trigger() {

        // If UseSpawnedObjects is set but no spawning action is assigned, the hand-filled list is
        // used instead.
        if(UseSpawnedObjects && TriggerActionThatSpawns != null) {
            LightsToToggle.Clear();

            // Returning here skips the delayed flip, and the list has already been cleared.
            if(TriggerActionThatSpawns.SpawnedObjects.Count < 1) {
                return 0;
            }

            foreach(var obj in TriggerActionThatSpawns.SpawnedObjects) {
                // GetComponentInChildren checks the object itself first and ignores Lights on
                // inactive objects.
                var item = obj.GetComponentInChildren<Light>();
                if(item != null) {
                    LightsToToggle.Add(item);
                }
            }
        }

        // Each trigger starts its own coroutine. Two triggers within Delay flip each light twice,
        // leaving it as it was.
        StartCoroutine(ActivateAfterDelay(Delay));

        return 0;
    }

    IEnumerator ActivateAfterDelay(float value) {

        yield return new WaitForSeconds(value);
        if(LightsToToggle.Count == 0) {
            yield break;
        }

        // Always flips. There is no fixed on or off setting here.
        foreach(var item in LightsToToggle) {
            item.enabled = !item.enabled;
        }
    }

}
