/*
 * Moves a transform each frame at a speed derived from a Variables component's bool, float or int.
 * Update first makes sure a Variables component is available and disables itself if none is found.
 * CalculateSpeed then maps the chosen variable into _currentSpeed between MinSpeed and MaxSpeed.
 * Translate dispatches to one of three movement modes: along a direction, toward a target
 * transform, or between two transforms. The movement methods read _currentSpeed and the
 * between-transforms mode may overwrite it, so CalculateSpeed must run before Translate each
 * frame.
 */
using UnityEngine;

public class LM_Eval_Translate : FullInspector.BaseBehavior
{
    [FullInspector.InspectorHeader("Translation settings")]
    [FullInspector.InspectorTooltip("Leave 'null' to use the transform this script is attached to.")]
    public Transform TransformToTranslate;

    public enum SpaceType { Local, World }
    [FullInspector.InspectorShowIf("_usingAxis")]
    [FullInspector.InspectorIndent]
    public SpaceType ChooseSpace = SpaceType.World;

    public enum TranslationType { TargetTransform, Axis, BetweenTwoTransforms }
    public TranslationType ChooseTranslation;

    [FullInspector.InspectorIndent]
    [FullInspector.InspectorShowIf("_usingAxisAndLocal")]
    [FullInspector.InspectorTooltip("Leave 'null' to use the same transform as 'Transform To Translate'.")]
    public Transform LocalSpaceTransform;


    [FullInspector.InspectorShowIf("_usingAxis")]
    [FullInspector.InspectorIndent]
    public Vector3 Direction;


    [FullInspector.InspectorIndent]
    [FullInspector.InspectorShowIf("_usingToTransform")]
    public Transform TranslateTo;

    [FullInspector.InspectorIndent]
    [FullInspector.InspectorShowIf("_usingBetweenTransform")]
    public Transform TranslateFrom;

    [FullInspector.InspectorShowIf("_usingBetweenTransform")]
    [FullInspector.InspectorIndent]
    public EvaluationType SpeedOrInterpolation;
    public enum EvaluationType { Speed, Interpolation }

    /// <summary>
    /// Upper end of the speed range; a true bool picks it, and float and int values at their mapped
    /// maximum reach it.
    /// </summary>
    [FullInspector.InspectorHideIf("_usingInterpolation")]
    public float MaxSpeed = 10.0f;

    [FullInspector.InspectorShowIf("_usingInterpolation")]
    public float Speed = 10.0f;

    /// <summary>
    /// Lower end of the speed range; in speed mode between two transforms a negative value lets a
    /// low variable send the object back toward TranslateFrom.
    /// </summary>
    [FullInspector.InspectorHideIf("_usingInterpolation")]
    public float MinSpeed = 0;



    [FullInspector.InspectorHeader("Variables")]
    [FullInspector.InspectorDivider]
    public Variables Variables;
    public enum VariableType { Float, Bool, Int }
    public VariableType ChooseVariable;

    /// <summary>
    /// Variable value that maps to MinSpeed, or to TranslateFrom in interpolation mode; the
    /// matching Max field maps to MaxSpeed or TranslateTo.
    /// </summary>
    [FullInspector.InspectorName("Map To Min")]
    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorHeader("Float settings:")]
    public float MapFloatToMin = 0.0f;

    [FullInspector.InspectorName("Map To Max")]
    [FullInspector.InspectorShowIf("_usingFloat")]
    public float MapFloatToMax = 1.0f;

    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorName("Map To Min")]
    [FullInspector.InspectorHeader("Int settings:")]
    public float MapIntToMin = 0.0f;

    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorName("Map To Max")]
    public float MapIntToMax = 1.0f;

    /// <summary>
    /// Speed in units per second for the current frame, rewritten by CalculateSpeed and consumed by
    /// the movement methods.
    /// </summary>
    private float _currentSpeed;

    private bool _usingInt { get { return ChooseVariable == VariableType.Int; } }
    private bool _usingFloat { get { return ChooseVariable == VariableType.Float; } }
    private bool _usingBool { get { return ChooseVariable == VariableType.Bool; } }

    private bool _usingAxis { get { return ChooseTranslation == TranslationType.Axis; } }

    private bool _usingBetweenTransform { get { return ChooseTranslation == TranslationType.BetweenTwoTransforms; } }
    private bool _usingToTransform { get { return ChooseTranslation == TranslationType.BetweenTwoTransforms || ChooseTranslation == TranslationType.TargetTransform; } }
    private bool _usingInterpolation { get { return SpeedOrInterpolation == EvaluationType.Interpolation && ChooseTranslation == TranslationType.BetweenTwoTransforms; } }

    private bool _usingAxisAndLocal { get { return _usingAxis && ChooseSpace == SpaceType.Local; } }
    private bool _canUpdate = true;

    // Update is called once per frame
    void Update()
    {
        // Stops while Variables is missing; CheckVariables has already disabled the component in
        // that case.
        if (!_canUpdate || !CheckVariables())  return;
        CheckVariables();
        CalculateSpeed();
        Translate();
    }

    private bool CheckVariables() 
    {
        if (Variables == null)
        {
            Variables = GetComponent<Variables>();
            if (Variables == null)
            {
                Debug.LogError("Missing a reference to a Variables component!", this);
                this.enabled = false;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Bool between two transforms always uses MaxSpeed because there the bool picks the target
    /// instead of the speed; float and int are normalized against their map range and then spread
    /// over the speed range.
    /// </summary>
    private void CalculateSpeed()
    {
        if (Variables == null) return;

        if (ChooseVariable == VariableType.Bool)
        {
            if (ChooseTranslation == TranslationType.BetweenTwoTransforms )
            {
                _currentSpeed = MaxSpeed;
            }
            else
            {
                _currentSpeed = (Variables.Bool) ? MaxSpeed : MinSpeed;
            }
        }
        else if (ChooseVariable == VariableType.Float)
        {
            // With MapFloatToMin 0, MapFloatToMax 10 and Float 5, Normalize gives 0.5, and with
            // MinSpeed 0 and MaxSpeed 10 the speed becomes 5.
            _currentSpeed = Normalize(Variables.Float, MapFloatToMin, MapFloatToMax);
            _currentSpeed = MapNormalized(_currentSpeed, MinSpeed, MaxSpeed);
        }
        else
        {
            _currentSpeed = Normalize(Variables.Int, MapIntToMin, MapIntToMax);
            _currentSpeed = MapNormalized(_currentSpeed, MinSpeed, MaxSpeed);
        }
        _currentSpeed = Mathf.Clamp(_currentSpeed, MinSpeed, MaxSpeed);
    }

    /// <summary>
    /// Rescales number so min becomes 0 and max becomes 1, clamping outside values: min 2, max 6
    /// and number 4 give (4-2)/4 = 0.5, while number 8 clamps to 1.
    /// </summary>
    private float Normalize(float number, float min, float max)
    {
        number -= min;
        max -= min;
        number /= max;
        return Mathf.Clamp01(number);
    }

    /// <summary>
    /// Inverse of Normalize without clamping: 0 gives min, 1 gives max, and 0.5 with min -10 and
    /// max 10 gives 0.
    /// </summary>
    private float MapNormalized(float number, float min, float max)
    {
        max -= min;
        number *= max;
        number += min;
        return number;
    }

    private void Translate()
    {
        // A null TransformToTranslate is replaced by this object's own transform on first use.
        if (TransformToTranslate == null)
        {
            TransformToTranslate = transform;
        }

        if (ChooseTranslation == TranslationType.Axis)
        {
            ForwardTranslation();
        }
        else if (ChooseTranslation == TranslationType.TargetTransform)
        {
            TargetTransformTranslation();
        }
        else
        {
            BetweenTwoTransformsTranslation();
        }
    }

    private Vector3 _currentDirection = Vector3.zero;
    private void ForwardTranslation()
    {
        // A null LocalSpaceTransform falls back to the moved transform, so local mode follows its
        // own rotation.
        if (LocalSpaceTransform == null) { LocalSpaceTransform = TransformToTranslate; }
        // Direction is not normalized, so its length scales the speed in both spaces.
        _currentDirection = (ChooseSpace == SpaceType.Local) ? LocalSpaceTransform.TransformDirection(Direction) : Direction;
        TransformToTranslate.position += _currentDirection * _currentSpeed * Time.deltaTime;
    }
    private void TargetTransformTranslation()
    {
        // Stops within 0.001 units of the target; MoveTowards never overshoots, so the object
        // settles on TranslateTo.
        if (StaticHelperClass.CalculateDistance(TranslateTo.position, TransformToTranslate.position) < 0.001) {return;}
        _currentDirection = (TranslateTo.position - TransformToTranslate.position).normalized;
        TransformToTranslate.position = Vector3.MoveTowards(TransformToTranslate.position, TranslateTo.position, _currentSpeed * Time.deltaTime);
    }
    private void BetweenTwoTransformsTranslation()
    {
        Vector3 targetPosition;
        if (ChooseVariable == VariableType.Bool)
        {
            // True heads to TranslateTo and false to TranslateFrom, at the MaxSpeed CalculateSpeed
            // set for this case.
            targetPosition = (Variables.Bool) ? TranslateTo.position : TranslateFrom.position;
        }
        else if (SpeedOrInterpolation == EvaluationType.Interpolation)
        {
            float normalized;
            if (_usingFloat)
            {
                normalized = Normalize(Variables.Float, MapFloatToMin, MapFloatToMax);
            }
            else
            {
                normalized = Normalize(Variables.Int, MapIntToMin, MapIntToMax);
            }
            // The variable becomes a point on the segment: normalized 0.25 targets a quarter of
            // the way from TranslateFrom to TranslateTo, approached at the fixed Speed.
            targetPosition = Vector3.Lerp(TranslateFrom.position, TranslateTo.position, normalized);
            _currentSpeed = this.Speed;
        }
        else
        {
            // The sign of _currentSpeed picks the direction: with MinSpeed -10 and MaxSpeed 10, a
            // variable at its mapped minimum gives -10, so the target becomes TranslateFrom and
            // the step is negated to 10, since a negative step would make MoveTowards move away.
            if (_currentSpeed > 0)
            {
                targetPosition = TranslateTo.position;
            }
            else
            {
                targetPosition = TranslateFrom.position;
                _currentSpeed = -_currentSpeed;
            }
        }
        if (StaticHelperClass.CalculateDistance(targetPosition, TransformToTranslate.position) < 0.001f)
        {
            return;
        }
        _currentDirection = (targetPosition - TransformToTranslate.position).normalized;
        TransformToTranslate.position = Vector3.MoveTowards(TransformToTranslate.position, targetPosition, _currentSpeed * Time.deltaTime);
    }
}
