/*
 * Save condition met only while the MovingObject on the same GameObject is neither moving nor
 * rotating.
 */
using UnityEngine;

public class SaveCondition_NotMoving : SaveCondition_Base
{
    private MovingObject _movingObject;

    /*** UNITY METHODS ***/

    void Start()
    {
        _movingObject = GetComponent<MovingObject>();

        CheckIfMovingObjectIsNull();
    }

    void CheckIfMovingObjectIsNull()
    {
        if (_movingObject == null)
        {
            Debug.LogError(string.Format("ERROR. SaveCondition {0} has no MovingObject. Disabling SaveCondition for now.", this.name), this);
            // Disabling runs the base OnDisable, which removes a global condition from the shared
            // list, so it is no longer checked.
            this.enabled = false;
        }
    }

    public override bool ConditionIsMet()
    {
        return _movingObject.IsCurrentlyMovingOrRotating == false;
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return "Object is currently moving";
    }
}
