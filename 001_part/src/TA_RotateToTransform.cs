/*
 * Starts rotating TransformToRotate toward a target through an IA_RotateToTransform component on
 * it, adding one when missing. With UseIndex, the target is taken from the list through IndexUsed
 * and written back into TransformToRotateTo. A completion trigger can also be registered on the
 * rotator.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class TA_RotateToTransform : TriggerAction
{
    public Transform TransformToRotate;
    public bool UseIndex;

    [InspectorHideIf("UseIndex")]
    [InspectorIndent]
    public Transform TransformToRotateTo;

    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public List<Transform> TransformsToRotateTo = new List<Transform>();

    [InspectorShowIf("UseIndex")]
    [InspectorIndent]
    public Index IndexUsed;

    public float DegreesPerSecond = 5;

    public bool TriggerOnCompletion;

    [InspectorName("Trigger")]
    [InspectorIndent]
    [InspectorShowIf("TriggerOnCompletion")]
    public TriggerAbstract TriggerToTrigger;

    public override float Trigger()
    {
        // Requires TransformToRotate to be assigned.
        IA_RotateToTransform rotator = TransformToRotate.GetComponent<IA_RotateToTransform>();
        if(rotator == null)
        {
            rotator = TransformToRotate.gameObject.AddComponent<IA_RotateToTransform>();
        }
        if(UseIndex)
        {
            // Overwrites the inspector field, so it shows the target picked most recently.
            TransformToRotateTo = this.UseListItemUsingIndex(TransformsToRotateTo, IndexUsed);
        }
        rotator.SetRotation(TransformToRotateTo, DegreesPerSecond);
        if(TriggerOnCompletion)
        {
            rotator.TriggerOnCompletion(TriggerToTrigger);
        }

        return 0;
    }
}
