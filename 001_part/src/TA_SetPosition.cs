/*
 * Moves TransformToSet to TargetTransform's world position when both are assigned. Rotation is
 * left unchanged.
 */
using UnityEngine;

public class TA_SetPosition : TriggerAction
{
    public Transform TransformToSet;
    public Transform TargetTransform;
    public override float Trigger()
    {
        if (TransformToSet != null && TargetTransform != null)
        {
            TransformToSet.position = TargetTransform.position;

        }
        return 0;
    }
}
