/*
 * Activates, deactivates or toggles GameObjects when triggered, through
 * StaticHelperClass.ToggleGameObject. Without UseIndex, the action applies to every object in the
 * list. With UseIndex, it applies only to the object the Index picks, and SetOffIndexToOpposite
 * can set all the others to the picked object's opposite state. The private CheckIndex, the
 * delayed coroutine and the two list helpers are not called by Trigger.
 */
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class TA_ToggleGameObject : TriggerAction {

    public enum ActiveState {
        Activate,
        Deactivate,
        Toggle
    }

    [InspectorTooltip("Set whether objects should activate, deactivate or toggle")]
    public ActiveState SetObjectsTo = ActiveState.Toggle;

    /// <summary>
    /// Uses a single list entry picked by IndexUsed instead of the whole list.
    /// </summary>
    public bool UseIndex;
    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public Index IndexUsed;
    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    [InspectorTooltip("Other objects, than the one indicated by the index, are set to the opposite of the indexed object.")]
    public bool SetOffIndexToOpposite;
    [InspectorTooltip("Choose on which objects you want to set the active state. Ignored if 'Use Spawned Objects' is set to 'true'.")]
    public List<GameObject> ObjectsToToggle = new List<GameObject>();
    /// <summary>
    /// Holds the object picked on the last indexed trigger.
    /// </summary>
    GameObject ObjectToToggle;

    public override float Trigger() {

        if(UseIndex) {
            ObjectToToggle = UseListItemUsingIndex(ObjectsToToggle, IndexUsed);
            StaticHelperClass.ToggleGameObject(ObjectToToggle, SetObjectsTo);
            // Based on activeInHierarchy after the change. For example, with 3 objects, Value 1
            // and Activate, object 1 becomes active and objects 0 and 2 inactive. If the picked
            // object's parent is inactive, the others are activated.
            if(SetOffIndexToOpposite) {
                foreach(var obj in ObjectsToToggle) {
                    if(obj != null && obj != ObjectToToggle) {
                        obj.SetActive(!ObjectToToggle.activeInHierarchy);
                    }
                }
            }
        }
        else {
            // Null entries are passed to the helper as they are.
            if(ObjectsToToggle != null && ObjectsToToggle.Count > 0) {
                foreach(var item in ObjectsToToggle) {
                    StaticHelperClass.ToggleGameObject(item, SetObjectsTo);
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// Returns true only when UseIndex is set, an Index is assigned, and its value lies from 0 to
    /// Count minus 1. It logs an error for a missing Index or an out-of-range value.
    /// </summary>
    bool CheckIndex() {
        if(!UseIndex) {
            return false;
        }

        if(IndexUsed == null) {
            Debug.LogError("No index reference!");
            return false;
        }

        if(IndexUsed.Value < 0 || IndexUsed.Value > ObjectsToToggle.Count - 1) {
            Debug.LogError("Index out of bounds!");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Waits the given number of seconds, then applies SetObjectsTo to the list. An empty list ends
    /// the coroutine after the wait.
    /// </summary>
    IEnumerator SetActiveStateAfterDelay(float value, List<GameObject> activateThese) {

        yield return new WaitForSeconds(value);
        if(activateThese.Count == 0) {
            yield break;
        }

        if(SetObjectsTo == ActiveState.Toggle) {
            ToggleObjects(activateThese);
        }
        else {
            ActivateOrDeactivateObjects(activateThese, SetObjectsTo == ActiveState.Activate);
        }
    }

    void ToggleObjects(List<GameObject> objects) {
        foreach(var obj in objects) {
            if(obj != null) {
                // Flips from activeInHierarchy, so an object whose own flag is on but whose parent
                // is inactive is switched off.
                obj.SetActive(!obj.activeInHierarchy);
            }
        }
    }

    void ActivateOrDeactivateObjects(List<GameObject> objects, bool activate) {
        foreach(var obj in objects) {
            if(obj != null) {
                obj.SetActive(activate);
            }
        }
    }
}
