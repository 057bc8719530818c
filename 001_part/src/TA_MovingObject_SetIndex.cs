using FullInspector;
using UnityEngine;

/// <summary>
/// Changes a mover's index by adding to it or overwriting it, then optionally starts the mover.
/// </summary>
public class TA_MovingObject_SetIndex : TriggerAction
{
    [InspectorOrder(-1)]
    public SmoothObjectMover MovingObject;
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
    public bool MoveObject = true;

    [InspectorButton, InspectorOrder(0)]
    [InspectorShowIf("SetIndex")]
    public void GetIndexOnObject()
    {
        if (MovingObject == null)
        {
            Debug.Log("Set 'Moving Object' first!", this);
            return;
        }
        if (MovingObject.Index == null)
        {
            Debug.Log("No 'Index' set on 'Moving Object'", MovingObject);
            return;
        }
        Index = MovingObject.Index;
    }

    public override float Trigger()
    {
        if (MovingObject == null)
        {
            return 0f;
        }
        //If we have a moving object, but we are changing the index, we need to make sure we have a reference
        //If an object was spawned and auto index was used, then reference will be unset. In this case, set it here.
        if (SetIndex && Index == null)
        {
            Debug.Log("Index reference not set! Forcing an index on " + MovingObject.gameObject.name, this);
            MovingObject.AutoSetupIndex();
            Index = MovingObject.Index;
        }

        // Add offsets the current index by Value and Set replaces it. This runs before StartMoving
        // so the move uses the updated index.
        if (SetIndex && AddOrSetIndex == SetIndexType.Add)
            Index.AddIndex(Value);
        else if (SetIndex)
            Index.SetIndex(Value);

        if (MoveObject)
            MovingObject.StartMoving();

        return 0;
    }

    private void Start()
    {

    }

    private void Update()
    {

    }
    public enum SetIndexType
    {
        Add,
        Set
    }
}
