/*
 * Update makes the target default to this object's transform, then CalculateSpeed derives
 * _currentSpeed from the variable, and Rotate chooses between spinning around an axis at that
 * speed and setting the rotation to a blend of two targets. Normalize first scales the variable
 * into 0..1 using its Map range, and MapNormalized then stretches that result into
 * MinSpeed..MaxSpeed.
 */
using UnityEngine;
using FullInspector;

/// <summary>
/// This is an example script designed merely to show possible uses for Variables.
/// Rotates any transform given a given Transform, Vector or Axis and a Variable.
/// The variable either interpolates the Transforms of Vectors,
/// or it affect the rotation speed.
/// </summary>
public class LM_Eval_Rotate : BaseBehavior
{
    [InspectorHeader("Rotation settings")]
    [InspectorTooltip("Leave 'null' to use the transform this script is attached to.")]
    public Transform TransformToRotate;
    public RotationType ChooseRotationType = RotationType.Axis;
    [HideInInspector]
    [InspectorHideIf("_usingAxis")]
    public VariableUsage ChooseUseOfVariable = VariableUsage.Interpolation;
    [InspectorShowIf("_usingAxis")]
    public Vector3 Axis = Vector3.up;
    [InspectorShowIf("_usingAxis")]
    public bool UseTransformDependentAxis;
    [InspectorShowIf("_usingTransformDependentTransform")]
    [InspectorIndent]
    public Transform RelativeTransform;
    [InspectorShowIf("_usingTransformDependentTransform")]
    [InspectorIndent]
    public Space ChooseSpace;
    [InspectorShowIf("_usingTransformDependentTransform")]
    [InspectorIndent]
    public bool UseTransformAsPivot = true;
    [InspectorShowIf("_usingSpeedOrAxis")]
    public float MinSpeed;
    [InspectorShowIf("_usingSpeedOrAxis")]
    public float MaxSpeed = 1f;
    [InspectorShowIf("_usingBetweenTransforms")]
    [InspectorName("From")]
    [InspectorIndent]
    public Transform FromTransform;
    [InspectorShowIf("_usingBetweenTransforms")]
    [InspectorName("To")]
    [InspectorIndent]
    public Transform ToTransform;
    [InspectorShowIf("_usingBetweenVectors")]
    [InspectorName("From")]
    [InspectorIndent]
    public Vector3 FromVector = Vector3.one;
    [InspectorShowIf("_usingBetweenVectors")]
    [InspectorName("To")]
    [InspectorIndent]
    public Vector3 ToVector = Vector3.one;
    [InspectorShowIf("_usingBetweenVectors")]
    public bool UseLocalSpace = false;
    [InspectorShowIf("_usingLocalSpaceBetweenVectors")]
    [InspectorName("Relative Transform")]
    [InspectorIndent]
    public Transform RelativeTransformVectors;
    [InspectorHeader("Variables")]
    [InspectorDivider]
    public Variables Variables;
    public Variables.VariableType ChooseVariable;
    [InspectorShowIf("_usingFloat")]
    public float MapMinimumFloat = 0f;
    [InspectorShowIf("_usingFloat")]
    public float MapMaximumFloat = 1f;
    [InspectorShowIf("_usingInt")]
    public float MapMinimumInt = 0f;
    [InspectorShowIf("_usingInt")]
    public float MapMaximumInt = 1f;
    /// <summary>
    /// These properties are named by the inspector show/hide attributes and only decide which
    /// fields are displayed.
    /// </summary>
    bool _usingBetweenTransforms { get { return ChooseRotationType == RotationType.BetweenTransforms; } }
    bool _usingBetweenVectors { get { return ChooseRotationType == RotationType.BetweenVectors; } }
    bool _usingAxis { get { return ChooseRotationType == RotationType.Axis; } }
    bool _usingFloat { get { return ChooseVariable == Variables.VariableType.Float; } }
    bool _usingInt { get { return ChooseVariable == Variables.VariableType.Int; } }
    bool _usingBool { get { return ChooseVariable == Variables.VariableType.Bool; } }
    bool _usingWeight { get { return ChooseUseOfVariable == VariableUsage.Interpolation; } }
    bool _usingSpeed { get { return ChooseUseOfVariable == VariableUsage.Speed; } }
    bool _usingSpeedOrAxis { get { return _usingSpeed || _usingAxis; } }
    bool _usingTransformDependentTransform { get { return _usingAxis && UseTransformDependentAxis == true; } }
    bool _usingAxisOrBetweenVectors { get { return _usingAxis || _usingBetweenVectors; } }
    bool _usingSpace { get { return _usingTransformDependentTransform || _usingBetweenVectors; } }
    bool _usingLocalSpaceBetweenVectors { get { return UseLocalSpace && ChooseRotationType == RotationType.BetweenVectors; } }


    public enum RotationType
    {
        BetweenTransforms,
        BetweenVectors,
        Axis,
    }

    public enum VariableUsage
    {
        Speed,
        Interpolation,
    }

    /// <summary>
    /// Inside this class, Space means this nested enum and not UnityEngine.Space, so ChooseSpace
    /// takes one of these two values.
    /// </summary>
    public enum Space
    {
        LocalSpace,
        WorldSpace,
    }

    /// <summary>
    /// This keeps its value between frames; while Variables is null, CalculateSpeed leaves it
    /// unchanged, so axis rotation uses 1 or the last computed speed.
    /// </summary>
    private float _currentSpeed = 1f;

    void Update()
    {
        // The assignment persists, so after the first frame a null field has become this object's
        // transform for good.
        if (TransformToRotate == null)
            TransformToRotate = transform;

        CalculateSpeed();
        Rotate();
    }

    void CalculateSpeed()
    {
        if (Variables == null)
            return;

        // Example for Float with map range 0..1 and speeds 0..100: a value of 0.25 normalises to
        // 0.25 and maps to 25. A bool skips the mapping and picks MaxSpeed when true and MinSpeed
        // when false.
        switch (ChooseVariable)
        {
            case Variables.VariableType.Bool:
                _currentSpeed = Variables.Bool ? MaxSpeed : MinSpeed;
                break;
            case Variables.VariableType.Float:
                _currentSpeed = Normalize(Variables.Float, MapMinimumFloat, MapMaximumFloat);
                _currentSpeed = MapNormalized(_currentSpeed, MinSpeed, MaxSpeed);
                break;
            case Variables.VariableType.Int:
                _currentSpeed = Normalize(Variables.Int, MapMinimumInt, MapMaximumInt);
                _currentSpeed = MapNormalized(_currentSpeed, MinSpeed, MaxSpeed);
                break;
        }

        // This is a final clamp to the speed range; mapped values already fall inside it when
        // MinSpeed is not above MaxSpeed.
        _currentSpeed = Mathf.Clamp(_currentSpeed, MinSpeed, MaxSpeed);
    }

    void Rotate()
    {
        if (ChooseRotationType == RotationType.Axis)
            AxisRotation();
        else
            BetweenTwoTargets();
    }

    void AxisRotation()
    {
        // Without a transform-dependent axis, Rotate applies Axis scaled by speed and frame time
        // as Euler angles in the object's own space, so the length of Axis also scales the
        // rotation rate.
        if (UseTransformDependentAxis)
        {
            if (RelativeTransform == null)
                RelativeTransform = TransformToRotate;

            // In LocalSpace, Axis is converted from RelativeTransform's local directions to world
            // space, because RotateAround expects a world axis; otherwise Axis is used as a world
            // direction.
            Vector3 rotationAxis = (ChooseSpace == Space.LocalSpace) ? RelativeTransform.TransformDirection(Axis) : Axis;

            // The pivot is either RelativeTransform's position or the rotated object's own
            // position, in which case the object spins in place.
            Vector3 point = UseTransformAsPivot ? RelativeTransform.position : TransformToRotate.position;

            // RotateAround takes degrees, so _currentSpeed here means degrees per second.
            TransformToRotate.RotateAround(point, rotationAxis, _currentSpeed * Time.deltaTime);
        }
        else
            TransformToRotate.Rotate(Axis * _currentSpeed * Time.deltaTime);
    }

    void BetweenTwoTargets()
    {
        // Only Interpolation sets a rotation here. The weight replaces the rotation each frame, so
        // nothing accumulates.
        if (ChooseUseOfVariable == VariableUsage.Interpolation)
        {
            float weight = CalculateWeight();

            if (ChooseRotationType == RotationType.BetweenTransforms)
            {
                // This blends the two transforms' world rotations: weight 0 copies From and weight
                // 1 copies To.
                TransformToRotate.rotation = Quaternion.Lerp(FromTransform.rotation, ToTransform.rotation, weight);
            }
            else
            {
                Quaternion fromQuaternion;
                Quaternion toQuaternion;

                if (UseLocalSpace)
                {
                    if (RelativeTransformVectors == null)
                        RelativeTransformVectors = TransformToRotate;
                    // The vectors are used as Euler angles; in local space each one first goes
                    // through RelativeTransformVectors.TransformDirection, and the result is then
                    // used as Euler angles.
                    fromQuaternion = Quaternion.Euler(RelativeTransformVectors.TransformDirection(FromVector));
                    toQuaternion = Quaternion.Euler(RelativeTransformVectors.TransformDirection(ToVector));
                }
                else
                {
                    fromQuaternion = Quaternion.Euler(FromVector);
                    toQuaternion = Quaternion.Euler(ToVector);
                }

                TransformToRotate.rotation = Quaternion.Lerp(fromQuaternion, toQuaternion, weight);
            }
        }
    }

    /// <summary>
    /// Float and int values are normalised over their Map range, and a bool gives 0 or 1.
    /// </summary>
    float CalculateWeight()
    {
        if (ChooseVariable == Variables.VariableType.Float)
            return Normalize(Variables.Float, MapMinimumFloat, MapMaximumFloat);

        if (ChooseVariable == Variables.VariableType.Int)
            return Normalize(Variables.Int, MapMinimumInt, MapMaximumInt);

        return Variables.Bool ? 1f : 0f;
    }

    Vector3 VectorTimesVector(Vector3 A, Vector3 B)
    {
        return new Vector3(A.x * B.x, A.y * B.y, A.z * B.z);
    }

    /// <summary>
    /// This computes (number - min) / (max - min), clamped to 0..1. For example, 7 with range 2..12
    /// gives 0.5.
    /// </summary>
    private float Normalize(float number, float min, float max)
    {
        number -= min;
        max -= min;
        number /= max;
        return Mathf.Clamp01(number);
    }

    /// <summary>
    /// This reverses Normalize without clamping: min + number * (max - min). For example, 0.5 with
    /// range 2..6 gives 4.
    /// </summary>
    private float MapNormalized(float number, float min, float max)
    {
        max -= min;
        number *= max;
        number += min;

        return number;
    }
}
