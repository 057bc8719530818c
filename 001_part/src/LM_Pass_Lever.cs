/*
 * Turns a lever toward where the player's camera looks and writes the lever's position into a
 * Variables component while the mechanic is active. Start caches the center and both limit
 * orientations, the angles between them, and two planes built from them. Each active frame
 * TurnLever rotates the lever toward the camera ray's hit on the lever plane,
 * EvaluateLeverPosition turns the resulting rotation into a 0 to 1 value, and PassLeverResult
 * writes it as an int, float or bool. The limit transforms are read once in Start, so moving them
 * later has no effect.
 */
using UnityEngine;

public class LM_Pass_Lever : Togglable
{
    [FullInspector.InspectorHeader("Transforms")]
    public Transform LeverObject;

    [FullInspector.InspectorDivider]
    [FullInspector.InspectorHeader("Lever turn speed")]
    public float DegreesPerSecond = 100.0f;

    /// <summary>
    /// Only the up vectors of these transforms are used, as the lever's limits on each side.
    /// </summary>
    public Transform MaxLeftRotation;
    public Transform MaxRightRotation;
    private Transform _playerCameraTransform;

    [FullInspector.InspectorHeader("Variables")]
    [FullInspector.InspectorDivider]
    public Variables Variables;
    public enum VariableType { Bool, Float, Int }
    public VariableType ChooseVariable;


    [FullInspector.InspectorHeader("Bool settings:")]
    [FullInspector.InspectorName("OnActivateSetTo")]
    [FullInspector.InspectorShowIf("_usingBool")]
    public bool OnActivateSetBoolTo = true;

    /// <summary>
    /// The range starts above 0.5 so the low and high switch points used in PassLeverResult never
    /// overlap.
    /// </summary>
    [FullInspector.InspectorShowIf("_usingBool")]
    [FullInspector.InspectorRange(0.55f, 1)]
    [FullInspector.InspectorName("Threshold")] 
    public float BoolThreshold = 0.75f;



    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorHeader("Float settings:")]
    [FullInspector.InspectorName("From")]
    public float FromFloat = 0.0f;

    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorName("To")]
    public float ToFloat = 1.0f;

    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorName("InverseFromAndTo")]
    public bool InverseFromAndToFloat = false;


    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorHeader("Int settings:")]
    [FullInspector.InspectorName("From")]
    public int FromInt = 0;

    [FullInspector.InspectorName("To")]
    [FullInspector.InspectorShowIf("_usingInt")]
    public int ToInt = 1;

    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorName("InverseFromAndTo")]
    public bool InverseFromAndToInt;

    [FullInspector.InspectorHideIf("_usingBool")]
    public bool UseAcceleration = false;
    [FullInspector.InspectorShowIf("UseAcceleration")]
    public float ChangePerSecond = 1.0f;

    private bool _usingInt { get { return ChooseVariable == VariableType.Int; } }
    private bool _usingFloat { get { return ChooseVariable == VariableType.Float; } }
    private bool _usingBool { get { return ChooseVariable == VariableType.Bool; } }

    private Vector3 _leftDirectionMax;
    private Vector3 _rightDirectionMax;
    private Vector3 _centerDirection;

    private Quaternion _centerRotation;
    private Quaternion _maxLeftRotation;
    private Quaternion _maxRightRotation;

    private float _leftAngle;
    private float _rightAngle;
    private float _angleRange;

    /// <summary>
    /// Lever position from 0 at the left limit toward 1 at the right limit, as the angle from the
    /// left limit divided by _angleRange.
    /// </summary>
    private float _normalizedResult;

    private Plane _leverPlane;
    private Plane _leftRightSidePlane;


    private void Start()
    {
        _playerCameraTransform = Player_Manager.Instance.Common.PlayerCameraTransform;

        _centerDirection    = LeverObject.up;
        _leftDirectionMax   = MaxLeftRotation.up;
        _rightDirectionMax  = MaxRightRotation.up;

        // Each rotation keeps the lever's current forward axis and only changes its up vector, so
        // all three lie in one swing and their angles are comparable.
        _centerRotation   = Quaternion.LookRotation(LeverObject.forward, _centerDirection);
        _maxLeftRotation  = Quaternion.LookRotation(LeverObject.forward, _leftDirectionMax);
        _maxRightRotation = Quaternion.LookRotation(LeverObject.forward, _rightDirectionMax);

        _leftAngle  = Quaternion.Angle(_centerRotation, _maxLeftRotation);
        _rightAngle = Quaternion.Angle(_centerRotation, _maxRightRotation);
        _angleRange = Quaternion.Angle(_maxLeftRotation, _maxRightRotation);

        // Plane spanned by the two limit directions through the pivot; the camera ray is
        // intersected with it to find the aimed point.
        _leverPlane = new Plane(LeverObject.position, LeverObject.position + _leftDirectionMax, LeverObject.position + _rightDirectionMax);
        // Plane containing the forward axis and the center up direction; GetSide on it tells which
        // limit a point lies toward.
        _leftRightSidePlane = new Plane(LeverObject.position, LeverObject.position + LeverObject.forward, LeverObject.position + _centerDirection);

        if (Variables == null)
        {
            Variables = GetComponent<Variables>();
            if (Variables == null)
            {
                Debug.LogError("Missing a reference to a Variables component!", this);
                this.enabled = false;
                return;
            }
        }
    }

    private void Update()
    {
        // Runs only while activated; the flag comes from Togglable.
        if(!_latestActivationState) { return; }
        TurnLever();
        EvaluateLeverPosition();
        PassLeverResult();
    }

    private void TurnLever()
    {
        if (_playerCameraTransform == null)
        {
            _playerCameraTransform = Player_Manager.Instance.Common.PlayerCameraTransform;
        }

        Ray mainCameraRay = new Ray(_playerCameraTransform.position, _playerCameraTransform.forward);
        float rayDistance;
        // Nothing turns when the camera ray does not hit the plane, such as when looking parallel
        // to it or away from it.
        if (_leverPlane.Raycast(mainCameraRay, out rayDistance))
        {
            Vector3 targetPosition = mainCameraRay.GetPoint(rayDistance);
            Quaternion newRotation = Quaternion.LookRotation(LeverObject.forward, targetPosition - LeverObject.position);
            // The aim is capped on the side the point lies on: pointing further from center than
            // the right limit snaps the target to the right limit, and likewise on the left.
            if (_leftRightSidePlane.GetSide(targetPosition))
            {
                if(Quaternion.Angle(newRotation, _centerRotation) > Quaternion.Angle(_centerRotation, _maxRightRotation))
                {
                    newRotation = _maxRightRotation;
                }
            }
            else if (Quaternion.Angle(newRotation, _centerRotation) > Quaternion.Angle(_centerRotation, _maxLeftRotation))
            {
                newRotation = _maxLeftRotation;
            }
            // RotateTowards caps turning at DegreesPerSecond, so the lever lags behind fast
            // aiming.
            LeverObject.rotation = Quaternion.RotateTowards(LeverObject.rotation, newRotation, DegreesPerSecond * Time.deltaTime);
        }
    }

    private void EvaluateLeverPosition()
    {
        // With limits 45 degrees to each side, _angleRange is 90, and a centered lever is 45
        // degrees from the left limit, giving 0.5.
        _normalizedResult = (Quaternion.Angle(LeverObject.rotation, _maxLeftRotation) / _angleRange);
    }

    private void PassLeverResult()
    {
        if (_usingInt)
        { 
            // With From 0, To 4 and a result of 0.3, the plain value is round(1.2) = 1, while
            // inverted uses 0.7 and gives round(2.8) = 3.
            Variables.SetInt(Mathf.RoundToInt(Mathf.Lerp(FromInt, ToInt, (InverseFromAndToInt) ? 1 - _normalizedResult : _normalizedResult)));
        }
        else if (_usingFloat)
        {
            Variables.SetFloat(Mathf.Lerp(FromFloat, ToFloat, (InverseFromAndToFloat) ? 1 - _normalizedResult : _normalizedResult));
        }
        else
        {
            // The bool has a dead zone: with threshold 0.75 it gets the opposite of
            // OnActivateSetBoolTo below 0.25, gets OnActivateSetBoolTo above 0.75, and is left
            // alone in between.
            if (_normalizedResult < 0.5f)
            {
                if ((1.0f - _normalizedResult > BoolThreshold))
                {
                    Variables.Bool = !OnActivateSetBoolTo;
                }
            }
            else if(_normalizedResult > BoolThreshold)
            {
                Variables.Bool = OnActivateSetBoolTo;
            }
        }
    }

    /// <summary>
    /// Togglable.Activate and Deactivate already set this flag before calling these hooks.
    /// </summary>
    protected override void OnActivate() { _latestActivationState = true; }
    protected override void OnDeactivate() { _latestActivationState = false; }
}
