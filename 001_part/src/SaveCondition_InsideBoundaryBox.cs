/*
 * Save condition that tests one transform against a box collider. It passes when the transform is
 * inside, or, with ShouldBeInsideTheBoundary cleared, when it is outside. The checked transform
 * defaults to this component's own transform.
 */
using UnityEngine;

public class SaveCondition_InsideBoundaryBox : SaveCondition_Base {

    public BoxCollider BoundaryBoxINeedToBeInside;

    public Transform TransformThatShouldBeInsideBoundaryBox;

    [Tooltip("If FALSE, this boundary box is used as negative space, i.e., the object must NOT be inside this boundary.")]
    public bool ShouldBeInsideTheBoundary = true;

    /*** UNITY METHODS ***/

    private void Start()
    {
        // Falls back to this object's transform, so the following check mostly catches a missing
        // box.
        if (TransformThatShouldBeInsideBoundaryBox == null)
        {
            TransformThatShouldBeInsideBoundaryBox = this.transform;
        }

        if (TransformThatShouldBeInsideBoundaryBox == null || BoundaryBoxINeedToBeInside == null)
        {
            Debug.LogError("ERROR. Needs box collider!", this);
        }
    }

    public override bool ConditionIsMet()
    {
        // Outside mode simply negates the same helper call.
        return ShouldBeInsideTheBoundary ?
            StaticHelperClass.IsInsideBoundaryBox(BoundaryBoxINeedToBeInside, TransformThatShouldBeInsideBoundaryBox) :
            !StaticHelperClass.IsInsideBoundaryBox(BoundaryBoxINeedToBeInside, TransformThatShouldBeInsideBoundaryBox);
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return ShouldBeInsideTheBoundary ?
            "Object is not INSIDE the boundary box" :
            "Object is not OUTSIDE the boundary box";
    }
}
