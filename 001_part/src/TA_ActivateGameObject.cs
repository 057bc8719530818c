/*
 * Turns on a set of GameObjects after a delay when the action fires. The set is the inspector list
 * or, when UseSpawnedObjects is on and a source action is assigned, a new list built from that
 * action's SpawnedObjects, which replaces the inspector list. Trigger only starts the coroutine
 * and returns 0 straight away, so activation happens Delay seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FullInspector;
using UnityEngine;

public class TA_ActivateGameObject : TriggerAction {
    [InspectorHideIf("UseSpawnedObjects")]
    public List<GameObject> ObjectsToActivate = new List<GameObject>();
    [InspectorTooltip(
        "If 'true': Ignore 'Delay' and 'Objects To Activate'. Instead use 'Trigger Action That Spawns'.")]
    public bool UseSpawnedObjects;
    [InspectorShowIf("UseSpawnedObjects")]
    [InspectorTooltip(
        "Drag in here which Trigger Action you want to search through for spawned objects.")]
    public TriggerAction TriggerActionThatSpawns;
    public float Delay;


    public override float Trigger() {
        if (UseSpawnedObjects && TriggerActionThatSpawns != null) {
            ObjectsToActivate =
                TriggerActionThatSpawns.SpawnedObjects
                                       .ToList();
        }
        if (ObjectsToActivate.Count > 0) {
            StartCoroutine(ActivateAfterDelay(Delay, ObjectsToActivate));
        }
        return 0;
    }

    private IEnumerator ActivateAfterDelay(float value,
        List<GameObject> activateThese) {
        yield return new WaitForSeconds(value);
        // The same list instance is shared with the component, so it is checked again after the
        // wait.
        if (activateThese.Count == 0) {
            yield break;
        }
        foreach (GameObject gameObject in activateThese) {
            // Destroyed objects compare equal to null in Unity, so they are skipped.
            if (gameObject != null) {
                gameObject.SetActive(true);
            }
        }
    }
}
