using System;
using FullInspector;
using UnityEngine;

/// <summary>
/// Changes a rotator's index by adding or setting, then optionally starts it rotating.
/// </summary>
public class TA_RotateObject : TriggerAction
{
    [InspectorOrder(-1)]
    public SmoothObjectRotator RotatingObject;
    [InspectorDivider]
    [InspectorOrder(-1)]
    public bool SetIndex = true;
    [InspectorShowIf("SetIndex")]
    public Index Index;
    [InspectorShowIf("SetIndex")]
    public SetIndexType AddOrSetIndex;
    [InspectorShowIf("SetIndex")]
    public int Value;
    [InspectorDivider]
    public bool RotateObject = true;

    [InspectorButton, InspectorOrder(0)]
    [InspectorShowIf("SetIndex")]
    public void GetIndexOnObject()
    {
        if (RotatingObject == null)
        {
            Debug.Log("Set 'Rotating Object' first!", this);
            return;
        }
        if (RotatingObject.Index == null)
        {
            Debug.Log("No 'Index' set on 'Rotating Object'", RotatingObject);
            return;
        }
        Index = RotatingObject.Index;
    }

    public override float Trigger()
    {
        if (RotatingObject == null)
        {
            return 0f;
        }
        //If we have a moving object, but we are changing the index, we need to make sure we have a reference
        //If an object was spawned and auto index was used, then reference will be unset. In this case, set it here.
        if (SetIndex && Index == null)
        {
            Debug.Log("Index reference not set! Forcing an index on " + RotatingObject.gameObject.name, this);
            RotatingObject.AutoSetupIndex();
            Index = RotatingObject.Index;
        }

        // Add offsets the index by Value and Set replaces it. This runs before StartRotating so
        // rotation uses the updated index.
        if (SetIndex && AddOrSetIndex == SetIndexType.Add)
        {
            Index.AddIndex(Value);
        }
        else if (SetIndex)
        {
            Index.SetIndex(Value);
        }

        if (RotateObject)
            RotatingObject.StartRotating();

        return 0;
    }

    public enum SetIndexType
    {
        Add,
        Set
    }
}
