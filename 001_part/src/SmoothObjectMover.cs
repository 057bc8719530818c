using FullInspector;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class transitions an object to certain positions based on enum.
/// This class only takes into account translation.
/// </summary>
public class SmoothObjectMover : BaseBehavior, ISavable
{
    public enum Threshold
    {
        Distance,
        Deceleration
    }

    /// <summary>
    /// This starts true, so nothing moves until SetNewIndex or StartMoving clears it.
    /// </summary>
    bool _reachedTarget = true;

    public List<Transform> Positions = new List<Transform>();

    [InspectorOrder(-1)]
    public Index Index;

    /// <summary>
    /// This is the start of the current leg, and the overshoot test uses the segment from here to
    /// the target.
    /// </summary>
    int _previousIndex { get { return Index.PreviousValue; } }

    public int TargetIndex
    {
        get
        {
            return Index.Value;
        }
        set
        {
            Index.SetIndex(value);
        }
    }

    public float MaxSpeed = 1;
    public float Acceleration = 1;

    public bool Decelerate = true;
    [InspectorIndent]
    [InspectorShowIf("_usingDistance")]
    public float DistanceToTargetIsBelow = 1;

    bool _usingDistance { get { return DecelerateThreshold == Threshold.Distance && Decelerate; } }

    [InspectorShowIf("_usingDeceleration")]
    [InspectorIndent]
    public float Deceleration = 1;
    bool _usingDeceleration { get { return DecelerateThreshold == Threshold.Deceleration && Decelerate; } }

    [InspectorShowIf("Decelerate")]
    public Threshold DecelerateThreshold;

    public Transform TransformToMove;
    Vector3 _targetPosition { get { return Positions[TargetIndex].position; } }

    bool _move;
    float _currentSpeed;

    Vector3 _speedDir = Vector3.zero;
    Vector3 _dir = Vector3.zero;

    Vector3 _newPos;

    float _deceleration;
    float _currentDistance;

    public bool TriggerOnCompletion;
    [InspectorShowIf("TriggerOnCompletion")]
    [InspectorIndent]
    public TriggerAbstract TriggerToCall;

    [InspectorButton]
    [InspectorOrder(-1)]
    public void AutoSetupIndex()
    {
        if (Index == null) { Index = gameObject.AddComponent<Index>(); }
        if (Positions.Count < 2)
        {
            Debug.Log("Set at least two positions on " + gameObject.name, gameObject);
            return;
        }

        Index.MinIndex = 0;
        // The Index range covers every entry of Positions, so three positions give 0..2. With
        // fewer than two positions the Index is created but left unconfigured.
        Index.MaxIndex = Positions.Count - 1;
        Index.ClampIndex = true;
        Index.Wrap = true;
    }

    private void Awake()
    {
        // Unity calls only this Awake, so the base setup has to be invoked explicitly.
        base.Awake();

        if (TransformToMove == null) { TransformToMove = transform; }

        if (Index == null)
        {
            AutoSetupIndex();
        }
    }

    private void FixedUpdate()
    {
        // Reaching the target cancels movement. Moving resumes only after the flag is cleared
        // again.
        if (_reachedTarget) { _move = false; }

        if (_move)
        {
            _dir = _targetPosition - TransformToMove.position;
            _currentDistance = StaticHelperClass.CalculateDistance(_targetPosition, TransformToMove.position);
            _currentSpeed = _speedDir.magnitude;

            // While braking applies, acceleration is skipped for this step.
            if (!CalculateDeceleration())
            {
                _speedDir += _dir.normalized * (Acceleration * Time.deltaTime);
                // Speed is capped at MaxSpeed and the direction is kept. With MaxSpeed 1, a
                // velocity of length 1.5 is scaled back to 1.
                _speedDir = _speedDir.normalized * Mathf.Clamp(StaticHelperClass.CalculateDistance(Vector3.zero, _speedDir), 0, MaxSpeed);
            }

            _newPos = TransformToMove.position + _speedDir * Time.deltaTime;

            // The candidate position is tested before it is committed, so a large step cannot pass
            // the end points.
            int checkIfMovedTooFar = StaticHelperClass.PointOnWhichSideOfLineSegment(Positions[_previousIndex].position, _targetPosition, _newPos);

            // A result of 2 is treated as passing the target. NaN can come from braking at zero
            // distance. Either way the mover snaps to the target and clears its velocity.
            if (checkIfMovedTooFar == 2 || float.IsNaN(_speedDir.magnitude))
            {
                TransformToMove.position = _targetPosition;
                if (!_reachedTarget) { ReachedTarget(); }

                _speedDir = Vector3.zero;
                return;
            }
            else if (checkIfMovedTooFar == 1)
            {
                // A result of 1 is treated as falling behind the leg's start. The mover snaps back
                // there and stops without firing the completion trigger.
                TransformToMove.position = Positions[_previousIndex].position;
                _speedDir = Vector3.zero;
                return;
            }

            // This adds the same step that was tested as _newPos.
            TransformToMove.position += _speedDir * Time.deltaTime;
        }
    }

    void ReachedTarget()
    {
        // The flag is set before the trigger fires, and the caller checks it, so each arrival
        // fires the trigger at most once.
        _reachedTarget = true;

        if (TriggerOnCompletion && TriggerToCall != null)
        {
            TriggerToCall.Trigger(false);
        }
    }

    bool CalculateDeceleration()
    {
        if (!Decelerate) { return false; }

        if (DecelerateThreshold == Threshold.Distance)
        {
            if (_dir.magnitude > DistanceToTargetIsBelow) { return false; }

            // This is the braking from v² = 2ad that stops exactly at the target. A speed of 2 at
            // distance 1 gives a deceleration of 2.
            _deceleration = _speedDir.sqrMagnitude / (2 * _currentDistance);
            _speedDir -= _dir.normalized * (_deceleration * Time.deltaTime);
        }
        else
        {
            // Braking starts once the stopping distance v²/2d reaches the remaining distance. A
            // speed of 2 with Deceleration 1 needs 2 units.
            if (_speedDir.sqrMagnitude / (2 * Deceleration) < _currentDistance) { return false; }

            _speedDir -= _dir.normalized * (Deceleration * Time.deltaTime);
        }

        return true;
    }

    /// <summary>
    /// Sets new index. This to set new index.
    /// </summary>
    /// <param name="newIndex"></param>
    public bool SetNewIndex(int newIndex)
    {
        // Bounds are checked against Positions, not against the Index's MinIndex and MaxIndex.
        if (newIndex < 0 || newIndex >= Positions.Count)
        {
            Debug.LogError("New index out of bounds!", gameObject);
            return false;
        }

        // This only clears the arrival flag; nothing moves until StartMoving sets _move.
        TargetIndex = newIndex;
        _reachedTarget = false;

        return true;
    }

    /// <summary>
    /// Uses the index to determine then which target to go to.<para />
    /// Use the <c>min-max</c> range to check against.<para />
    /// If index is out of range, sets it using wrap boolean to determine
    /// if variable should be wrapped or clamped between last and first index value.<para />
    /// Only usefull in combination with an Index-component
    /// </summary>
    public bool AddToIndex(int newIndex, int min, int max, bool wrap)
    {
        if (wrap)
        {
            // The sum is wrapped or clamped into min..max. SetNewIndex still rejects it if it
            // falls outside Positions.
            newIndex = StaticHelperClass.Wrap(TargetIndex + newIndex, min, max);
        }
        else
        {
            newIndex = Mathf.Clamp(TargetIndex + newIndex, min, max);
        }

        return SetNewIndex(newIndex);
    }

    /// <summary>
    /// Adds to the index. Only visible purpose is for events as you can't set parameters
    /// on events.
    /// </summary>
    /// <param name="newIndex"></param>
    public bool AddToIndex(int newIndex)
    {
        // There is no wrapping or clamping here. A step past either end is logged and rejected,
        // and the target stays unchanged.
        return SetNewIndex(TargetIndex + newIndex);
    }

    /// <summary>
    /// Starts moving towards target, if not close already.<para />
    /// Only usefull in combination with <see cref="StopMoving"/> and not
    /// as a normal event. Sets move to true which tells fixedupdate to, well, move towards target.<para />
    /// Stops moving when either at target or when <see cref="StopMoving"/> is called.
    /// </summary>
    public void StartMoving()
    {
        if (TargetIndex < 0 || TargetIndex >= Positions.Count)
        {
            Debug.LogError("Index out of bounds!", gameObject);
            StopMoving();
            return;
        }

        _reachedTarget = false;
        _move = true;
    }

    public void StopMoving()
    {
        _move = false;
    }

    public void Save(SaveData save)
    {
    }

    /// <summary>
    /// Reload only halts. Position is not restored, and _speedDir keeps its value.
    /// </summary>
    public void Reload(SaveData save)
    {
        StopMoving();
    }
}
