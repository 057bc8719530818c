/*
 * Counts how many listed transforms have their position inside the box. The count is kept in a
 * field so that the error message can report it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PURPOSE: Checks whether enough objects are inside a boundary box.
/// </summary>
public class SaveCondition_PortableObjectsInsideBoundary : SaveCondition_Base
{
    public BoxCollider BoundaryBoxINeedToBeInside;

    public List<Transform> ObjectsThatNeedToBeInsideBoundary;

    public int MinimumObjectsNeededInSideBoundary = 1;
    private int _howManyCurrentlyInside;

    public override bool ConditionIsMet()
    {
        _howManyCurrentlyInside = 0;
        for (int i = 0; i < ObjectsThatNeedToBeInsideBoundary.Count; i++)
        {
            // Bounds.Contains tests against the collider's axis-aligned world bounds, not its
            // rotated shape.
            if (BoundaryBoxINeedToBeInside.bounds.Contains(ObjectsThatNeedToBeInsideBoundary[i].position))
            {
                ++_howManyCurrentlyInside;
            }
        }

        // Example: three objects, two inside, minimum 1 gives true. A minimum of 0 passes even
        // with an empty list.
        if (_howManyCurrentlyInside >= MinimumObjectsNeededInSideBoundary)
        {
            return true;
        }
        return false;
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return string.Format("Need {0} objects inside boundary, but only has {1}", MinimumObjectsNeededInSideBoundary, _howManyCurrentlyInside);
    }
}
