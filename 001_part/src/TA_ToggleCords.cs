/*
 * Turns a set of Cord components on, off, or flips them when triggered. The cords come from a
 * hand-filled array or from the children of an object. In find mode, the first trigger (or the
 * Inspector button) fills the array and switches to manual mode, so later triggers reuse that
 * array.
 */
using FullInspector;
using UnityEngine;

public class TA_ToggleCords : TriggerAction {

    public enum StateType {
        On,
        Off,
        Toggle
    }

    [InspectorOrder(1)]
    [InspectorDivider]
    public StateType SetTo;

    public enum CordChoosingType {
        AssignCordsManually,
        FindAllChildedToObject
    }

    [InspectorOrder(0)]
    public CordChoosingType AssignCords;

    [InspectorOrder(0)]
    [InspectorIndent]
    [InspectorHideIf("_usingFindAllChildedToObject")]
    public Cord[] Cords;

    [InspectorOrder(0)]
    [InspectorShowIf("_usingFindAllChildedToObject")]
    [InspectorIndent]
    public GameObject FindChildedCordsHere;

    /// <summary>
    /// Inspector button and Trigger share this method. It switches mode only when a search object
    /// is set, so the search happens once.
    /// </summary>
    [InspectorOrder(1)]
    [InspectorShowIf("_usingFindAllChildedToObject")]
    [InspectorButton]
    public void AssignChildedCords() {
        if(TryAssignCords()) {
            AssignCords = CordChoosingType.AssignCordsManually;
        }
    }

    bool _usingFindAllChildedToObject { get { return AssignCords == CordChoosingType.FindAllChildedToObject; } }

    /// <summary>
    /// Replaces the whole array, including a Cord on FindChildedCordsHere itself. It returns false,
    /// leaving Cords as it was, when no search object is set.
    /// </summary>
    public bool TryAssignCords() {
        if(FindChildedCordsHere != null) {
            Cords = FindChildedCordsHere.GetComponentsInChildren<Cord>();
            return true;
        }
        return false;
    }

    public override float Trigger() {

        // With no search object set, the mode stays on find, and this runs again on each trigger
        // without effect.
        if(_usingFindAllChildedToObject) {
            AssignChildedCords();
        }

        if(Cords == null || Cords.Length < 1) {
            return 0;
        }

        if(SetTo == StateType.On) {
            foreach(var cord in Cords) {
                // Null slots in the array are skipped.
                cord?.TurnOn();
            }
        }
        else if(SetTo == StateType.Off) {
            foreach(var cord in Cords) {
                cord?.TurnOff();
            }
        }
        else {
            foreach(var cord in Cords) {
                cord?.Toggle();
            }
        }

        return 0;
    }
}
