/*
 * Pulls a carried object toward the player when something blocks the space in front, by easing the
 * z of PortableObject's CarryOffset each frame. Start caches the components and the original
 * offset and sets the cast length. Update runs only while the object is carried: it sphere-casts
 * forward from the player's body and clamps the target between a minimum and the original z.
 */
using UnityEngine;

public class WallClippingAvoider : MonoBehaviour {

    private PortableObject _portableObject;
    private Vector3 _originalCarryOffset;
    private BoxCollider _boxCollider;
    private float MAX_DISTANCE = 5f;
    private const float MOVING_OBJECT_RETRACTION_DISTANCE = 0.5f;
    private const float MOVING_OBJECT_RETRACTION_DURATION = 0.1f;
    private const float SMOOTHSTEP_DURATION = 0.05f;
    private const float MIN_DISTANCE = 0.25f;
    private const float SPHERE_RADIUS = 0.1f;
    private float _currentDistance = 5f;
    private Vector3 _sphereCastYOffset = new Vector3(0, -0.5f, 0);
    public bool ShouldAutomaticallyRetractOnMovingObjects = false;
    private RaycastHit _raycastHit;

    float _minDistance;
    float _duration;

    private void Start()
    {
        _portableObject = GetComponent<PortableObject>();
        if (_portableObject == null)
        {
            // Without a PortableObject there is no offset to adjust, so the component stops
            // updating.
            enabled = false;
            return;
        }
        _boxCollider = GetComponent<BoxCollider>();
        _originalCarryOffset = _portableObject.CarryOffset;
        // Example: an original z of 1 and a box depth of 0.5 give a cast length of 2.
        MAX_DISTANCE = _originalCarryOffset.z + (_boxCollider.size.z * 2f);
    }

    private void Update()
    {
        if (_portableObject.Carried)
        {
            CheckIfOverlappingWall();
        }
    }

    private void CheckIfOverlappingWall()
    {
        // With no retraction and no hit, the target returns to the original carry distance.
        _currentDistance = _originalCarryOffset.z;

        _minDistance = MIN_DISTANCE;
        _duration = SMOOTHSTEP_DURATION;

        if (RetractOnMovingObject())
        {
            // The 0.25 target is then clamped up to the 0.5 minimum, so on a moving platform the
            // object settles at 0.5.
            _currentDistance = MIN_DISTANCE;
            _minDistance = MOVING_OBJECT_RETRACTION_DISTANCE;
            _duration = MOVING_OBJECT_RETRACTION_DURATION;
        }
        //make an offset with the 'z' of the boxcolider
        else if (Physics.SphereCast(Player_Manager.Instance.Common.PlayerBodyTransform.position + _sphereCastYOffset +
            (Player_Manager.Instance.Common.PlayerBodyTransform.right*_originalCarryOffset.x), 
            SPHERE_RADIUS,
            Player_Manager.Instance.Common.PlayerBodyTransform.forward, out _raycastHit, MAX_DISTANCE, Physics.AllLayers, QueryTriggerInteraction.Ignore))
        {
            // Keeps the box's depth clear of the wall. Example: a hit at 1.2 with depth 0.5 gives
            // a target of 0.7.
            _currentDistance = _raycastHit.distance - _boxCollider.size.z;
        }

        SnapTheLamp(_minDistance, _duration);
    }

    private void SnapTheLamp(float minDistance, float duration)
    {
        _currentDistance = Mathf.Clamp(_currentDistance, minDistance, _originalCarryOffset.z);
        // Eases toward the clamped target with t = deltaTime / duration. At 60 fps and 0.05 s,
        // about a third of the remaining gap is covered each frame.
        _portableObject.CarryOffset.z = Mathf.SmoothStep(_portableObject.CarryOffset.z, _currentDistance, Time.deltaTime / duration);
    }

    private bool IsInsideWall()
    {
        return _portableObject.IsOverlapping();
    }

    private bool RetractOnMovingObject()
    {
        // Retraction happens only when enabled here and the player stands on a moving object.
        if (!ShouldAutomaticallyRetractOnMovingObjects) return false;
        return Player_Manager.Instance.Common.MovingObjectPlayerIsGroundedTo != null;
    }

    private void ChangeVisualApperance(bool insideWall)
    {
    }
}
