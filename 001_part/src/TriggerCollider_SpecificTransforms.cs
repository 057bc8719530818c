/*
 * Polls, at an interval set by UpdatePriority, whether a fixed list of transforms lies inside or
 * outside a set of box colliders, and calls Trigger whenever the chosen gate is met. SecondAwake
 * checks the references first and disables the component if any box or transform is missing, so
 * the polling can assume entries are not null. With OR, one transform meeting the test for one box
 * is enough; with AND, every transform must meet it for at least one box.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerCollider_SpecificTransforms : TriggerAbstract
{
    #region Variables (serialized)

    public BoxCollider[] BoxColliders;

    /// <summary>
    /// Setting this to false inverts each per-box test, so a transform counts when it is outside a
    /// box; with several boxes that means outside at least one of them.
    /// </summary>
    [Tooltip("If false, it triggers the transforms are outside of the collider.")]
    public bool TriggerWhenInsideCollider = true;

    public StaticHelperClass.UpdatePriority UpdatePriority = StaticHelperClass.UpdatePriority.B_Medium;
    public enum SpecificTransformsGateEnum
    {
        OR,
        AND
    }
    public SpecificTransformsGateEnum SpecificTransformsGate;
    public List<Transform> SpecificTransforms;

    #endregion variables

    protected override void SecondAwake()
    {
        // An empty array falls back to every BoxCollider on this object and its children.
        if (BoxColliders.Length < 1)
        {
            BoxColliders = GetComponentsInChildren<BoxCollider>();
            if (BoxColliders.Length < 1)
            {
                enabled = false;
                Debug.LogError("No box collider references set in " + gameObject.name + "!", gameObject);
                return;
            }
        }
        foreach (BoxCollider col in BoxColliders)
        {
            if (col == null)
            {
                enabled = false;
                Debug.LogError("No box collider references set in " + gameObject.name + "!", gameObject);
                return;
            }
        }

        bool cancel = false;
        // An empty transform list is rejected like a null entry, which also keeps the AND count
        // from matching at zero.
        if (SpecificTransforms.Count > 0)
        {
            foreach (Transform trans in SpecificTransforms)
            {
                if (trans == null)
                {
                    cancel = true;
                    break;
                }
            }
        }
        else
        {
            cancel = true;
        }

        if (cancel)
        {
            Debug.LogError("No transform references set in " + gameObject.name + "!", gameObject);
            enabled = false;
            return;
        }
    }

    protected override void SecondUpdate()
    {
        // Checks run only on updates that UpdateInterval lets through, and Trigger is called on
        // every such update for as long as the condition holds.
        if (!StaticHelperClass.UpdateInterval(UpdatePriority))
        {
            return;
        }
        CheckSpecificColliderOverlap();
    }

    private void CheckSpecificColliderOverlap()
    {
        bool trigger = false;
        switch (SpecificTransformsGate)
        {
            case SpecificTransformsGateEnum.OR:
                foreach (BoxCollider col in BoxColliders)
                {
                    foreach (Transform trans in SpecificTransforms)
                    {
                        if (StaticHelperClass.IsInsideBoundaryBox(col, trans) == TriggerWhenInsideCollider)
                        {
                            trigger = true;
                            // This break leaves only the inner loop, so the remaining boxes are
                            // still scanned, but trigger stays true.
                            break;
                        }
                    }
                }
                break;
            case SpecificTransformsGateEnum.AND:
                int transformsInside = 0;
                foreach (Transform trans in SpecificTransforms)
                {
                    foreach (BoxCollider col in BoxColliders)
                    {
                        if (StaticHelperClass.IsInsideBoundaryBox(col, trans) == TriggerWhenInsideCollider)
                        {
                            transformsInside++;
                            break;
                        }
                    }
                }
                // Example: with three transforms of which two meet the test, the count is 2 rather
                // than 3, so nothing fires.
                if (transformsInside == SpecificTransforms.Count)
                {
                    trigger = true;
                }
                break;
        }
        if (trigger)
        {
            Trigger();
        }
    }

}
