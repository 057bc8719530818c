/*
 * Writes a value into a Variables component every frame, chosen by whether this mechanic is
 * currently activated. Togglable's Activate, Deactivate or Toggle, or the inspector buttons, set
 * the state, and Update turns it into a bool, an int end point, or a float end point that may be
 * approached gradually.
 */
using UnityEngine;

public class LM_Pass_OnOff : Togglable
{
    [FullInspector.InspectorHeader("Variables")]
    public Variables Variables;
    public enum VariableType { Bool, Float, Int}
    public VariableType ChooseVariable;

    [FullInspector.InspectorShowIf("_usingBool")]
    [FullInspector.InspectorHeader("Bool settings:")]
    [FullInspector.InspectorName("OnActivateSetTo")]
    public bool OnActivateSetBoolTo = true;

    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorHeader("Float settings:")]
    [FullInspector.InspectorName("From")]
    public float FromFloat = 0.0f;

    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorName("To")]
    public float ToFloat = 1.0f;

    [FullInspector.InspectorShowIf("_usingFloat")]
    [FullInspector.InspectorName("InverseFromAndTo")]
    public bool InverseFromAndToFloat;


    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorHeader("Int settings:")]
    [FullInspector.InspectorName("From")]
    public int FromInt = 0;

    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorName("To")]
    public int ToInt = 1;

    [FullInspector.InspectorShowIf("_usingInt")]
    [FullInspector.InspectorName("InverseFromAndTo")]
    public bool InverseFromAndToInt;

    [FullInspector.InspectorHideIf("_usingBool")]
    public bool UseAcceleration = false;

    [FullInspector.InspectorIndent]
    [FullInspector.InspectorShowIf("_usingAcceleration")]
    public float ChangePerSecond = 1.0f;

    private bool _usingInt { get { return ChooseVariable == VariableType.Int; } }
    private bool _usingFloat { get { return ChooseVariable == VariableType.Float; } }
    private bool _usingBool { get { return ChooseVariable == VariableType.Bool; } }
    /// <summary>
    /// Drives only whether ChangePerSecond is shown; SetFloat reads UseAcceleration directly, and
    /// the int path ignores it.
    /// </summary>
    private bool _usingAcceleration { get { return UseAcceleration && !_usingBool; } }

    private void Update()
    {
        // A missing Variables component disables this one and skips the frame.
        if(!CheckVariables())
        {
            return;
        }


        if (_usingBool)
        {
            // Deactivated writes the opposite of OnActivateSetBoolTo, so the bool follows the
            // state every frame.
            Variables.Bool = (_latestActivationState) ? OnActivateSetBoolTo : !OnActivateSetBoolTo;
        }

        if (_usingFloat)
        {
            SetFloat(_latestActivationState);
        }

        if (_usingInt)
        {
            // The inequality acts as XOR: activated without inverse, or deactivated with inverse,
            // picks ToInt, and the other two cases pick FromInt.
            Variables.SetInt((InverseFromAndToInt != _latestActivationState) ? ToInt : FromInt);
        }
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

    [FullInspector.InspectorButton]
    protected override void OnActivate() { _latestActivationState = true; }

    [FullInspector.InspectorButton]
    protected override void OnDeactivate() { _latestActivationState = false; }

    private void SetFloat(bool activate)
    {
        // Same XOR choice as the int path.
        float toValue = (InverseFromAndToFloat != activate) ? ToFloat : FromFloat;
        if (UseAcceleration == false)
        {
            Variables.SetFloat(toValue);
        }
        else
        {
            // Steps toward the end point by ChangePerSecond per second; at 1 per second a 0 to 1
            // swing takes one second.
            Variables.SetFloat(Mathf.MoveTowards(Variables.Float, toValue, ChangePerSecond * Time.deltaTime));
        }
    }
}
