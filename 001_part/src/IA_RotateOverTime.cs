/*
 * Rotates its GameObject each frame using settings passed in through ApplySettings, which must be
 * called before the first TriggerUpdate because every mode reads them. TriggerUpdate, called from
 * the base class's Update, advances a lifetime clock and dispatches to one of three modes. The two
 * timed modes remove this component when finished; spinning continues until the component is
 * removed elsewhere. All three modes turn the object through Rotate, which chooses the pivot point
 * and the axis frame.
 */
using UnityEngine;

public class IA_RotateOverTime : InstantiatedActionInterface
{
    [ReadOnly]
    public int HashID;

    private Transform _transform;
    private float _timeAlive;
    private TA_RotateOverTime.Settings _settings;
    private float _lastFrameDegreeResult;

    private void Start()
    {
        _transform = transform;

        HashID = GetHashCode();
    }

    public override void TriggerUpdate ( )
    {
        _timeAlive += Time.deltaTime;

        if(_settings.State == TA_RotateOverTime.RotationType.TimeUntilRotationReached)
        {
            TimeUntilRotationReached();
        }
        else if(_settings.State == TA_RotateOverTime.RotationType.RotateForDuration )
        {
            RotateForDuration();
        }
        else
        {
            SpinForever();
        }
    }

    private void Rotate(Vector3 axis, float degrees)
    {
        // The object rotates around its own position unless a pivot transform is both enabled and
        // assigned.
        Vector3 pivotSpace = _transform.position;

        if ( _settings.UsePivotTransform && _settings.PivotTransform != null)
        {
            if (_settings.RotateAroundPivotTransform)
            {
                pivotSpace = _settings.PivotTransform.position;
            }

            // When a pivot is used, PivotRotationSpace chooses the axis frame and RotationSpace is
            // ignored; any other value leaves the axis unchanged.
            if (_settings.PivotRotationSpace == TA_RotateOverTime.PivotSpace.LocalPivotSpace)
            {
                axis = _settings.PivotTransform.TransformDirection(axis);
            }
            else if (_settings.PivotRotationSpace == TA_RotateOverTime.PivotSpace.LocalSpace)
            {
                axis = _transform.TransformDirection(axis);
            }
        }
        else if(_settings.RotationSpace == TA_RotateOverTime.Space.LocalSpace)
        {
            axis = _transform.TransformDirection(axis);
        }

        _transform.RotateAround(pivotSpace, axis, degrees);
    }

    private void RotateForDuration()
    {
        if (_timeAlive >= _settings.Duration)
        {
            // Rotates only the part of the last frame that fell inside Duration. With Duration 2,
            // a clock moving from 1.9 to 2.1 gives 0.2 - 0.1 = 0.1 seconds of rotation.
            float rotFraction = Time.deltaTime - (_timeAlive % _settings.Duration);
            Rotate(_settings.Axis, _settings.DegreesSpeed * rotFraction);
            Destroy(this);
        }
        else
            Rotate(_settings.Axis, _settings.DegreesSpeed * Time.deltaTime);
    }

    private void TimeUntilRotationReached()
    {
        // In this mode DegreesSpeed is the total angle to reach, and each frame rotates only the
        // difference from the angle already reached. For 90 degrees over 2 seconds, the target at
        // 0.5 seconds is 22.5 degrees.
        float interpolation = _timeAlive / _settings.Duration;

        if (interpolation < 1)
        {
            float targetDegree = _settings.DegreesSpeed * interpolation;
            float newDegreeToRotate = targetDegree - _lastFrameDegreeResult;

            Rotate(_settings.Axis, newDegreeToRotate);

            _lastFrameDegreeResult = targetDegree;
        }
        else
        {
            // Rotates whatever angle is left, so the total equals DegreesSpeed exactly, then
            // removes the component.
            Rotate(_settings.Axis, (_settings.DegreesSpeed - _lastFrameDegreeResult));
            Destroy(this);
        }
    }

    private void SpinForever()
    {
        Rotate(_settings.Axis, _settings.DegreesSpeed * Time.deltaTime);
    }

    #region Static Functions
    public void ApplySettings(TA_RotateOverTime.Settings settings)
    {
        _settings = settings;
    }
    #endregion //Static Functions
}
