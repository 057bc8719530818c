/*
 * Writes an integer into an Index component when triggered, either replacing its value or adding
 * to it. When FindIndexOfName is set, the Index is looked up by scene object name on every
 * trigger. If no Index is found, it logs an error and changes nothing.
 */
using FullInspector;
using UnityEngine;

public class TA_SetIndex : TriggerAction {
    public enum ChangeType {
        Set,
        Add
    }

    public bool FindIndexOfName = false;
    [InspectorIndent]
    [InspectorShowIf("FindIndexOfName")]
    public string IndexName;
    public Index Index;
    public ChangeType Change = ChangeType.Set;
    public int Value;
    public override float Trigger() {
        if(FindIndexOfName) {
            // A failed lookup overwrites any Index set in the Inspector with null, which leads to
            // the error below.
            Index = GameObject.Find(IndexName)?.GetComponent<Index>();
        }
        if(Index == null) {
            Debug.LogError("Forgot TA_Index! " + name, this);
            return 0;
        }
        if(Change == ChangeType.Add) {
            Index.AddIndex(Value);
        }
        else {
            Index.SetIndex(Value);
        }
        return 0;
    }
}
