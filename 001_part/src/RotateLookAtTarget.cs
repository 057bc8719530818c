/*
 * Turns this object to face a target, either the player's body or a chosen transform, while it is
 * within MaxTrackingDistance. Each frame an optional raycast checks line of sight. A hit on the
 * player trigger within 7 units marks the player as looking at the object, and a hit on anything
 * other than the target skips turning for that frame. Turning is either instant or limited to
 * TurnSpeed degrees per second. While the player looks, StaringTrigger adds time only when the
 * object sits in the middle of the player camera's view, and fires its trigger once the total
 * reaches the threshold.
 */
using FullInspector;
using UnityEngine;

public class RotateLookAtTarget : BaseBehavior
{
    public bool CheckForObstruction = true;

    [InspectorIndent]
    [InspectorShowIf("CheckForObstruction")]
    public LayerMask ObstructionLayers = 1;

    public bool UsePlayer;
    [InspectorIndent]
    [InspectorHideIf("UsePlayer")]
    public Transform TargetTransform;

    public bool InstantTurnSpeed;
    [InspectorIndent]
    [InspectorHideIf("InstantTurnSpeed")]
    public float TurnSpeed = 100;

    Transform _target;
    Vector3 _lastKnownPosition;

    RaycastHit _hit;
    Vector3 _dir;

    public TriggerCall TriggerToCallWhenStaringForALongTime;
    [ReadOnly]
    public float StaringTime;

    /// <summary>
    /// Seconds of accumulated StaringTime needed before the trigger fires.
    /// </summary>
    float SecondsToStareBeforeCallingTrigger = 42;
    public float MaxTrackingDistance = 20;

    bool _hasCalledStaringTrigger;
    bool _playerIsLookingAtCamera;

    private void Start()
    {
        _lastKnownPosition = transform.forward;

        // A missing target disables the component, so Update never reads a null _target.
        _target = UsePlayer ? Player_Manager.Instance.Common.PlayerBodyTransform : TargetTransform;

        if (_target == null) { enabled = false; }
    }

    void Update()
    {
        // Out of range returns early, leaving the current rotation unchanged.
        if (StaticHelperClass.CalculateDistance(transform.position, _target.position) > MaxTrackingDistance) { return; }

        _dir = _target.position - transform.position;

        // Reset every frame so the flag reflects only this frame's ray.
        _playerIsLookingAtCamera = false;
        // QueryTriggerInteraction.Collide lets trigger colliders be hit, which the player trigger
        // tag check depends on.
        if (CheckForObstruction && Physics.Raycast(transform.position, _dir, out _hit, MaxTrackingDistance, ObstructionLayers, QueryTriggerInteraction.Collide))
        {
            if (_hit.collider.CompareTag(LayerManager.PLAYER_TRIGGER_TAG))
            {
                if (StaticHelperClass.CalculateDistance(transform.position, _hit.transform.position) <= _cameraMaxDistanceAwayFromPlayer)
                {
                    _playerIsLookingAtCamera = true;
                }
            }
            else if (_hit.transform != _target && _hit.collider.transform != _target)
            {
                // Something else blocks the view, so the object keeps its last rotation this
                // frame.
                return;
            }
        }

        _lastKnownPosition = _target.position;
        var targetRot = Quaternion.LookRotation(_lastKnownPosition - transform.position);
        if (InstantTurnSpeed)
        {
            transform.rotation = targetRot;
        }
        else
        {
            // Turns at most TurnSpeed * deltaTime degrees, e.g. 100 at 0.02 s is 2 degrees per
            // step.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targetRot, TurnSpeed * Time.deltaTime);
        }

        // StaringTime is never reset when the player looks away, so separate stares add up.
        if (_playerIsLookingAtCamera && !_hasCalledStaringTrigger) { StaringTrigger(); }
    }

    void StaringTrigger()
    {
        if (TriggerToCallWhenStaringForALongTime == null) { return; }

        // Time counts only while the object is near the centre of the player's screen.
        if (CameraIsVisibleOnScreen())
        {
            StaringTime += Time.deltaTime;
        }

        if (StaringTime >= SecondsToStareBeforeCallingTrigger)
        {
            TriggerToCallWhenStaringForALongTime.Trigger(false);
            // Stops further calls from Update; nothing shown clears this flag.
            _hasCalledStaringTrigger = true;
        }
    }

    Vector3 _cameraPositionInViewPoint;
    const float _cameraPositionMinX = 0.4f;
    const float _cameraPositionMaxX = 0.6f;
    const float _cameraPositionMinY = .3f;
    const float _cameraPositionMaxY = .7f;
    /// <summary>
    /// The hit player trigger must be within this distance for the stare to count.
    /// </summary>
    const float _cameraMaxDistanceAwayFromPlayer = 7f;

    /// <summary>
    /// Viewport x and y run from 0 to 1 across the screen, and z at or below zero means the point
    /// is behind the camera. Example: (0.5, 0.5, 3) is visible, while (0.65, 0.5, 3) is outside the
    /// 0.4 to 0.6 x band.
    /// </summary>
    bool CameraIsVisibleOnScreen()
    {
        _cameraPositionInViewPoint = Player_Manager.Instance.Common.PlayerCamera.WorldToViewportPoint(transform.position);

        if (_cameraPositionInViewPoint.z <= 0 ||
            _cameraPositionInViewPoint.x <= _cameraPositionMinX ||
            _cameraPositionInViewPoint.x >= _cameraPositionMaxX ||
            _cameraPositionInViewPoint.y <= _cameraPositionMinY ||
            _cameraPositionInViewPoint.y >= _cameraPositionMaxY)
        {
            return false;
        }
        return true;
    }
}
