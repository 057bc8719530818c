/*
 * Invokes either a single UnityEvent or one picked from a list by index when triggered, and
 * returns no delay.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
using UnityEngine.Events;

public class TA_UnityEvent : TriggerAction
{
    public bool UseIndex;

    [InspectorShowIf("UseIndex")]
    [InspectorIndent]
    public Index IndexUsed;

    [InspectorHideIf("UseIndex")]
    public UnityEvent MyEvent;

    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public List<UnityEvent> Events; 

    public override float Trigger()
    {
        // A null or empty list falls back to MyEvent even when UseIndex is set.
        if (UseIndex && Events != null && Events.Count > 0)
        {
            // The index is clamped into range, so with three events a value of 7 invokes Events[2]
            // and -1 invokes Events[0].
            int index = Mathf.Clamp(IndexUsed.Value, 0, Events.Count - 1);
            if (Events[index] != null)
            {
                Events[index].Invoke();
            }
        }
        else
        {
            if (MyEvent != null)
            {
                MyEvent.Invoke();
            }
        }
        return 0;
    }
}
