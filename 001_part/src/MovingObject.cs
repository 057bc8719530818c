/*
 * Tracks how far the object moved and turned during the last physics step. FixedUpdate stores
 * these deltas and then moves the previous values up to the present. That lets other code ask
 * whether the object is moving or rotating and how fast it travels.
 */
using UnityEngine;

[RequireComponent(typeof(SaveCondition_NotMoving))]
public class MovingObject : MonoBehaviour
{
    public bool IsCurrentlyMovingOrRotating
    {
        get 
        {
            // Euler deltas ignore wraparound: turning from 359 to 1 degree gives -358, which still
            // counts as rotating.
            return _deltaPosition.sqrMagnitude > 0 || _deltaRotation.sqrMagnitude > 0;
        }
    }

    public Vector3 CurrentVelocity
    {
        get
        {
            // Divides the displacement since the last FixedUpdate by the fixed step, e.g. 0.1
            // units over a 0.02 s step gives 5 units per second.
            return (transform.position - _prevPosition) / Time.fixedDeltaTime;
        }
    }
    
    private Vector3 _prevPosition, _deltaPosition;
    private Vector3 _prevRotation, _deltaRotation;
    
	void Start ()
    {
        _prevPosition = transform.position;
        _prevRotation = transform.rotation.eulerAngles;

        CheckForSavingCondition();
    }

    void CalculateVelocity()
    {
        _deltaPosition = transform.position - _prevPosition;
        _prevPosition = transform.position;
    }
    void CalculateAngularVelocity()
    {
        // Subtracts Euler angles component by component rather than comparing quaternions.
        _deltaRotation = transform.rotation.eulerAngles - _prevRotation;
        _prevRotation = transform.rotation.eulerAngles;
    }

    void FixedUpdate ()
    {
        CalculateVelocity();
        CalculateAngularVelocity();
    }

    void CheckForSavingCondition()
    {
        // Logs a message naming this object when the save-condition component is absent.
        if (GetComponent<SaveCondition_NotMoving>() == null)
        {
            Debug.Log(string.Format("{0} has no SaveCondition_NotMoving. This means that checkpoints can be created even when this object is moving, which might get the player into weird situations. Are you sure you don't want to add a save condition? (talk to Alex)", name), this);
        }
    }
}
