using FullInspector;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rotates a transform based on a specific threshold.<para />
/// 
/// Has support for acceleration and deceleration.<para />
/// 
/// threshhold mode: Rotates quick to near the final angle and slows down gradually.<para />
/// deceleration mode: This implementation the angle when it brakes is adjusted according to the speed that the piston moves (takes into account acceleration) -- Almost physic based.
/// </summary>
public class SmoothObjectRotator : BaseBehavior, ISavable
{
    public enum Threshold
    {
        AngleDistance,
        Deceleration
    }

    /// <summary>
    /// This starts true, so nothing rotates until SetNewIndex or StartRotating clears it.
    /// </summary>
    bool _reachedTarget = true;

    public List<Transform> Rotations = new List<Transform>();

    [InspectorOrder(-1)]
    public Index Index;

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
    public float AngleToTargetIsBelow = 1;

    bool _usingDistance { get { return DecelerateThreshold == Threshold.AngleDistance && Decelerate; } }

    [InspectorIndent]
    [InspectorShowIf("_usingDeceleration")]
    public float Deceleration = 1;
    bool _usingDeceleration { get { return DecelerateThreshold == Threshold.Deceleration && Decelerate; } }

    [InspectorShowIf("Decelerate")]
    public Threshold DecelerateThreshold;

    public Transform TransformToRotate;
    Quaternion _targetRotation { get { return Rotations[TargetIndex].rotation; } }

    bool _rotate;
    float _currentRotSpeed;

    Quaternion _speedRot = Quaternion.identity;
    Quaternion _remainingRotation = Quaternion.identity;
    Vector3 _currentRotAxis;

    Quaternion _newRot = Quaternion.identity;
    float _deceleration;

    float _remainingAngle;

    public bool TriggerOnCompletion;
    [InspectorShowIf("TriggerOnCompletion")]
    [InspectorIndent]
    public TriggerAbstract TriggerToCall;

    [InspectorButton]
    [InspectorOrder(-1)]
    public void AutoSetupIndex()
    {
        if (Index == null) { Index = gameObject.AddComponent<Index>(); }
        if (Rotations.Count < 2)
        {
            Debug.Log("Set at least two positions on " + gameObject.name, gameObject);
            return;
        }

        Index.MinIndex = 0;
        // The Index range covers every entry of Rotations, so three rotations give 0..2. With
        // fewer than two entries the Index is created but left unconfigured.
        Index.MaxIndex = Rotations.Count - 1;
        Index.ClampIndex = true;
        Index.Wrap = true;
    }

    private void Awake()
    {
        // Unity calls only this Awake, so the base setup has to be invoked explicitly.
        base.Awake();

        if (TransformToRotate == null)
        {
            TransformToRotate = transform;
        }

        if (Index == null)
        {
            AutoSetupIndex();
        }
    }

    private void FixedUpdate()
    {
        // Reaching the target cancels rotation until the flag is cleared again.
        if (_reachedTarget) { _rotate = false; }

        if (_rotate)
        {
            // This is the world-space rotation that would take the current orientation onto the
            // target.
            _remainingRotation = _targetRotation * Quaternion.Inverse(TransformToRotate.rotation);
            // ToAngleAxis gives the remaining angle in degrees, in the range 0..360.
            _remainingRotation.ToAngleAxis(out _remainingAngle, out _currentRotAxis);
            Vector3 temp;
            // The angle of _speedRot serves as the current angular speed in degrees per second.
            _speedRot.ToAngleAxis(out _currentRotSpeed, out temp);

            if (!CalculateDeceleration())
            {
                // Speed is built up around the axis of the remaining rotation, so it bends toward
                // the target each step.
                _speedRot *= Quaternion.Euler(_currentRotAxis * (Acceleration * Time.deltaTime));
                // The speed rotation is capped at MaxSpeed degrees, so MaxSpeed 1 allows at most 1
                // degree per second.
                _speedRot = Quaternion.RotateTowards(Quaternion.identity, _speedRot, MaxSpeed);
            }

            // Lerping from identity by deltaTime scales the speed to a per-frame step. At 90
            // degrees per second and 0.02 s, the step is roughly 1.8 degrees.
            _newRot = TransformToRotate.rotation * Quaternion.Lerp(Quaternion.identity, _speedRot, Time.deltaTime);
            TransformToRotate.rotation = _newRot;

            // Unity's quaternion equality allows a small tolerance. Arrival depends on landing
            // within it, since there is no overshoot snap here.
            if (_newRot == _targetRotation)
            {
                ReachedTarget();
            }
        }
    }

    void ReachedTarget()
    {
        _reachedTarget = true;
        // The speed is cleared so the next leg starts from rest.
        _speedRot = Quaternion.identity;
        _remainingRotation = Quaternion.identity;
        _newRot = Quaternion.identity;

        if (TriggerOnCompletion && TriggerToCall != null)
        {
            TriggerToCall.Trigger(false);
        }
    }

    bool CalculateDeceleration()
    {
        if (!Decelerate) { return false; }

        if (DecelerateThreshold == Threshold.AngleDistance)
        {
            if (_remainingAngle > AngleToTargetIsBelow) { return false; }

            // This is v²/(2θ), the braking that stops exactly at the target angle. At 10 degrees
            // per second with 5 degrees left, it gives 10 degrees per second squared.
            _deceleration = _currentRotSpeed * _currentRotSpeed / (2 * _remainingAngle);

            // A zero remaining angle yields infinity or NaN, and a zero speed yields 0. In those
            // cases the speed is cleared outright.
            if (_deceleration != Mathf.Infinity && _deceleration != 0 && !float.IsNaN(_deceleration))
            {
                _speedRot *= Quaternion.Euler(-_currentRotAxis * (_deceleration * Time.deltaTime));
            }
            else
            {
                _speedRot = Quaternion.identity;
            }
        }
        else
        {
            // Braking starts once the stopping angle v²/2d reaches the remaining angle. At 4
            // degrees per second with Deceleration 2, that is 4 degrees.
            if (_currentRotSpeed * _currentRotSpeed / (2 * Deceleration) < _remainingAngle) { return false; }

            _speedRot *= Quaternion.Euler(-_currentRotAxis * (Deceleration * Time.deltaTime));
        }

        return true;
    }

    /// <summary>
    /// Sets new index. This to set new index.
    /// </summary>
    /// <param name="newIndex"></param>
    public bool SetNewIndex(int newIndex)
    {
        // Bounds are checked against Rotations, not against the Index's MinIndex and MaxIndex.
        if (newIndex < 0 || newIndex >= Rotations.Count)
        {
            Debug.LogError("New index out of bounds!", gameObject);
            return false;
        }

        // This only clears the arrival flag; nothing rotates until StartRotating sets _rotate.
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
            // falls outside Rotations.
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
        // There is no wrapping or clamping here. A step past either end is logged and rejected.
        return SetNewIndex(TargetIndex + newIndex);
    }

    /// <summary>
    /// Starts moving towards target, if not close already.<para />
    /// Only usefull in combination with <see cref="StopMoving"/> and not
    /// as a normal event. Sets move to true which tells fixedupdate to, well, move towards target.<para />
    /// Stops moving when either at target or when <see cref="StopMoving"/> is called.
    /// </summary>
    public void StartRotating()
    {
        if (TargetIndex < 0 || TargetIndex >= Rotations.Count)
        {
            Debug.LogError("Index out of bounds!", gameObject);
            StopMoving();
            return;
        }

        _reachedTarget = false;
        _rotate = true;
    }

    public void StopMoving()
    {
        _rotate = false;
    }

    public void Save(SaveData save)
    {
    }

    public void Reload(SaveData save)
    {
        // Reload only halts. The rotation is not restored, and _speedRot keeps its value.
        StopMoving();
    }
}
