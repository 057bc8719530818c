/*
 * Each frame, this drives a transform's localScale from a Variables value. In Interpolation mode
 * it sets the scale to a blend between a minimum and a maximum scale; in Speed mode it moves the
 * scale toward one of them at a variable speed. Update sets the default target and calls
 * CalculateSpeed to derive _currentSpeed, then Scale sends the work to a per-type helper that
 * chooses weight or speed. The two limits come either from two Vector3 fields or from the
 * localScale of two other transforms, as chosen by ChooseTargets.
 */
using UnityEngine;
using FullInspector;

public class LM_Eval_Scale : BaseBehavior
{
    [InspectorTooltip("Leave 'null' to use the transform this script is attached to.")]
    [InspectorHeader("Translation settings")]
    public Transform TransformToScale;
    public VariableUsage ChooseUseOfVariable = VariableUsage.Interpolation;
    [InspectorShowIf("_usingSpeed")]
    [InspectorIndent]
    public float MinSpeed;
    [InspectorShowIf("_usingSpeed")]
    [InspectorIndent]
    public float MaxSpeed;
    [InspectorShowIf("_usingVector")]
    [InspectorIndent]
    [InspectorName("Minimum Scale")]
    public Vector3 MinimumScaleVector = Vector3.one;
    [InspectorShowIf("_usingVector")]
    [InspectorIndent]
    [InspectorName("Maximum Scale")]
    public Vector3 MaximumScaleVector = Vector3.one;
    public InterpolationTargets ChooseTargets;
    [InspectorShowIf("_usingTransforms")]
    [InspectorIndent]
    [InspectorName("Minimum Scale")]
    public Transform MinimumScaleTransform;
    [InspectorShowIf("_usingTransforms")]
    [InspectorIndent]
    [InspectorName("Maximum Scale")]
    public Transform MaximumScaleTransform;
    [InspectorDivider]
    [InspectorHeader("Variables")]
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
    bool _usingVector { get { return ChooseTargets == InterpolationTargets.Vector3s; } }
    bool _usingTransforms { get { return ChooseTargets == InterpolationTargets.Transforms; } }
    bool _usingFloat { get { return ChooseVariable == Variables.VariableType.Float; } }
    bool _usingInt { get { return ChooseVariable == Variables.VariableType.Int; } }
    bool _usingBool { get { return ChooseVariable == Variables.VariableType.Bool; } }
    bool _usingWeight { get { return ChooseUseOfVariable == VariableUsage.Interpolation; } }
    bool _usingSpeed { get { return ChooseUseOfVariable == VariableUsage.Speed; } }
    public enum InterpolationTargets
    {
        Vector3s,
        Transforms,
    }

    public enum VariableUsage
    {
        Speed,
        Interpolation,
    }

    /// <summary>
    /// This starts at 1 and keeps its last value while Variables is null; Scale also returns early
    /// in that case, so the scale does not change.
    /// </summary>
    private float _currentSpeed = 1f;

    void Update()
    {
        if (TransformToScale == null)
            TransformToScale = transform;

        CalculateSpeed();
        Scale();
    }

    void CalculateSpeed()
    {
        if (Variables == null)
            return;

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

        // If MinSpeed and MaxSpeed are both 0, as by default, every result clamps to 0 and Speed
        // mode does not move the scale.
        _currentSpeed = Mathf.Clamp(_currentSpeed, MinSpeed, MaxSpeed);
    }

    void Scale()
    {
        if (Variables == null)
            return;

        if (ChooseVariable == Variables.VariableType.Bool)
            ScaleWithBool();
        else if (ChooseVariable == Variables.VariableType.Float)
            ScaleWithFloat();
        else
            ScaleWithInt();
    }

    void ScaleWithFloat()
    {
        if (_usingWeight)
            ScaleWithWeight(Normalize(Variables.Float, MapMinimumFloat, MapMaximumFloat));
        else
            ScaleWithSpeed();
    }

    void ScaleWithInt()
    {
        if (_usingWeight)
            ScaleWithWeight(Normalize(Variables.Int, MapMinimumInt, MapMaximumInt));
        else
            ScaleWithSpeed();
    }

    void ScaleWithBool()
    {
        // The bool becomes 1 or 0 and still passes through the Int map range. The default range
        // 0..1 keeps it at 1 or 0, but a range of 0..2 gives 0.5 for true.
        if (_usingWeight)
            ScaleWithWeight(Normalize(Variables.Bool ? 1 : 0, MapMinimumInt, MapMaximumInt));
        else
            ScaleWithSpeed();
    }

    private void ScaleWithWeight(float weight)
    {
        // Vector3.Lerp clamps the weight, so the scale stays between the two limits. In Transforms
        // mode the limits are read from the other transforms' current localScale every frame.
        if (ChooseTargets == InterpolationTargets.Vector3s)
            TransformToScale.localScale = Vector3.Lerp(MinimumScaleVector, MaximumScaleVector, weight);
        else
            TransformToScale.localScale = Vector3.Lerp(MinimumScaleTransform.localScale, MaximumScaleTransform.localScale, weight);
    }

    private void ScaleWithSpeed()
    {
        Vector3 target;
        // The sign of the speed sets the direction: a positive speed moves toward the maximum, and
        // zero or a negative speed moves toward the minimum.
        if (ChooseTargets == InterpolationTargets.Vector3s)
            target = _currentSpeed > 0f ? MaximumScaleVector : MinimumScaleVector;
        else
            target = _currentSpeed > 0f ? MaximumScaleTransform.localScale : MinimumScaleTransform.localScale;

        // MoveTowards stops at the target without overshooting, and the scale vector moves at most
        // |speed| × deltaTime in length. For example, a speed of -2 at deltaTime 0.5 moves it up
        // to 1 unit toward the minimum.
        TransformToScale.localScale = Vector3.MoveTowards(TransformToScale.localScale, target, Mathf.Abs(_currentSpeed) * Time.deltaTime); 
    }

    Vector3 VectorTimesVector(Vector3 A, Vector3 B)
    {
        return new Vector3(A.x * B.x, A.y * B.y, A.z * B.z);
    }

    /// <summary>
    /// This computes (number - min) / (max - min), clamped to 0..1, and serves as the interpolation
    /// weight.
    /// </summary>
    private float Normalize(float number, float min, float max)
    {
        number -= min;
        max -= min;
        number /= max;
        return Mathf.Clamp01(number);
    }

    /// <summary>
    /// This computes min + number * (max - min), turning a 0..1 value into a value in the speed
    /// range.
    /// </summary>
    private float MapNormalized(float number, float min, float max)
    {
        max -= min;
        number *= max;
        number += min;

        return number;
    }
}
