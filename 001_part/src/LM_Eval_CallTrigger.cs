/*
 * Each frame, this compares one value from a Variables object (int, float or bool) with a constant
 * or with a second Variables object, and calls Trigger on the main or the alternative
 * TriggerAbstract based on the result. Update calls CheckCondition, which sends the check to
 * CheckInt, CheckFloat or CheckBool according to ChooseVariable. The previous frame's result and a
 * first-pass flag are kept in fields, so the change-based modes fire only on frames where the
 * result differs from the frame before.
 */
using UnityEngine;
using FullInspector;

public class LM_Eval_CallTrigger : BaseBehavior
{
    [InspectorDivider]
    [InspectorHeader("Trigger settings:")]
    public TriggerAbstract TriggerToCall;
    [InspectorIndent]
    [InspectorTooltip("Follows the same conditions as 'TriggerOn' (ex. if 'TriggerOn' is set to 'Condition Changed To Met', this will trigger when result changes from 'not met' to 'met'.")]
    [InspectorHideIf("_usingConditionChanged")]
    public bool CallOtherTriggerOnConditionNotMet;
    [InspectorShowIf("CallOtherTriggerOnConditionNotMet")]
    [InspectorIndent]
    public TriggerAbstract ElseCallThisTrigger;
    public ConditionCheckType TriggerOn = ConditionCheckType.ConditionChangedToMet;
    public bool CheckAndResolveOnFirstPass = true;
    [InspectorHeader("Variables:")]
    [InspectorDivider]
    public Variables Variables;
    public bool CheckAgainstAnotherVariable = false;
    [InspectorDivider]
    [InspectorHeader("Condition:")]
    public Variables.VariableType ChooseVariable;
    [InspectorHideIf("_usingBool")]
    [InspectorTooltip("The variable is checked against the value (or other Variable). If this condition is met, the Trigger is called. If not, you can have it call another Trigger.")]
    public ConditionType Is = ConditionType.EqualTo;
    [InspectorName("Is")]
    [InspectorShowIf("_usingBool")]
    public BoolConditionType BoolIs = BoolConditionType.EqualTo;
    [InspectorShowIf("_usingIntAndNotVariables")]
    public int IntToCheckAgainst = 0;
    [InspectorShowIf("_usingFloatAndNotVariables")]
    public float FloatToCheckAgainst = 0f;
    [InspectorShowIf("_usingBoolAndNotVariables")]
    public bool BoolToCheckAgainst = false;
    [InspectorShowIf("CheckAgainstAnotherVariable")]
    public Variables OtherVariable;
    /// <summary>
    /// These properties are named by the inspector show/hide attributes; they only decide which
    /// fields are displayed and play no part in evaluation.
    /// </summary>
    private bool _usingBool { get { return ChooseVariable == Variables.VariableType.Bool; } }
    private bool _usingBoolAndNotVariables { get { return ChooseVariable == Variables.VariableType.Bool && CheckAgainstAnotherVariable == false; } }
    private bool _usingFloatAndNotVariables { get { return ChooseVariable == Variables.VariableType.Float && CheckAgainstAnotherVariable == false; } }
    private bool _usingIntAndNotVariables { get { return ChooseVariable == Variables.VariableType.Int && CheckAgainstAnotherVariable == false; } }
    private bool _usingConditionChanged { get { return TriggerOn == ConditionCheckType.ConditionChanged; } }
    /// <summary>
    /// Holds the previous frame's result, which the two change-based modes compare against the new
    /// one.
    /// </summary>
    private bool _lastResult = false;
    /// <summary>
    /// Stays false until the end of the first Update, so the change-based branches cannot fire on
    /// the first frame, because there is no earlier result yet.
    /// </summary>
    private bool _checkedAtLeastOnce = false;

    public enum ConditionType
    {
        EqualTo,
        NotEqualTo,
        HigherThan,
        LowerThan,
        EqualOrHigherThan,
        EqualOrLowerThan,
    }

    public enum BoolConditionType
    {
        EqualTo,
        NotEqualTo,
    }

    public enum ConditionCheckType
    {
        ConditionMet,
        ConditionChangedToMet,
        ConditionChanged,
    }

    void Update()
    {
		if(Variables == null)
		{
			Debug.LogError("ERROR. Variables is null!", this);
			return;
		}
        bool shouldCallMainTrigger = CheckCondition();

        // && binds tighter than ||, so this reads (first frame and CheckAndResolveOnFirstPass) or
        // mode ConditionMet. ConditionMet therefore calls the main trigger on every frame the
        // condition holds, and the else trigger on every frame it does not. On the first frame
        // with resolution enabled, every mode resolves the current state here once.
        if (_checkedAtLeastOnce == false && CheckAndResolveOnFirstPass || TriggerOn == ConditionCheckType.ConditionMet)
        {
            if (shouldCallMainTrigger)
                TriggerToCall.Trigger();
            else if(CallOtherTriggerOnConditionNotMet)
                ElseCallThisTrigger.Trigger();
        }
        else if (TriggerOn == ConditionCheckType.ConditionChanged)
        {
            // ConditionChanged calls only the main trigger, on a change in either direction.
            if (_checkedAtLeastOnce == true && shouldCallMainTrigger != _lastResult)
                TriggerToCall.Trigger();
        }
        else
        {
            // ConditionChangedToMet: a change to met calls the main trigger, and a change to not
            // met calls the else trigger if enabled. Example: with HigherThan 3 and values 2, 3, 5
            // on three frames, the results are false, false, true, so the third frame calls the
            // main trigger.
            if (_checkedAtLeastOnce == true && shouldCallMainTrigger != _lastResult)
            {
                if (shouldCallMainTrigger)
                    TriggerToCall.Trigger();
                else if (CallOtherTriggerOnConditionNotMet)
                    ElseCallThisTrigger.Trigger();
            }
        }

        // These are set after the branches so that each branch compares against the previous
        // frame's result.
        _checkedAtLeastOnce = true;
        _lastResult = shouldCallMainTrigger;
    }

    /// <summary>
    /// Any ChooseVariable other than Int or Float is evaluated as a bool.
    /// </summary>
    bool CheckCondition()
    {
        if (ChooseVariable == Variables.VariableType.Int)
            return CheckInt();

        if (ChooseVariable == Variables.VariableType.Float)
            return CheckFloat();

        return CheckBool();
    }

    bool CheckInt()
    {
        int leftValue = Variables.Int;
        int rightValue = CheckAgainstAnotherVariable ? OtherVariable.Int : IntToCheckAgainst;

        if (Is == ConditionType.EqualTo)
            return leftValue == rightValue;

        if (Is == ConditionType.NotEqualTo)
            return leftValue != rightValue;

        if (Is == ConditionType.EqualOrHigherThan)
            return leftValue >= rightValue;

        if (Is == ConditionType.EqualOrLowerThan)
            return leftValue <= rightValue;

        if (Is == ConditionType.HigherThan)
            return leftValue > rightValue;

        // Any Is value not matched above falls through to LowerThan.
        return leftValue < rightValue;
    }

    bool CheckFloat()
    {
        float leftValue = Variables.Float;
        float rightValue = CheckAgainstAnotherVariable ? OtherVariable.Float : FloatToCheckAgainst;

        // float.Equals compares exactly, with no tolerance, so values that differ only by rounding
        // count as not equal.
        if (Is == ConditionType.EqualTo)
            return leftValue.Equals(rightValue);

        if (Is == ConditionType.NotEqualTo)
            return leftValue.Equals(rightValue) == false;

        if (Is == ConditionType.EqualOrHigherThan)
            return leftValue >= rightValue;

        if (Is == ConditionType.EqualOrLowerThan)
            return leftValue <= rightValue;

        if (Is == ConditionType.HigherThan)
            return leftValue > rightValue;

        return leftValue < rightValue;
    }

    bool CheckBool()
    {
        bool leftValue = Variables.Bool;
        bool rightValue = CheckAgainstAnotherVariable ? OtherVariable.Bool : BoolToCheckAgainst;

        if (BoolIs == BoolConditionType.EqualTo)
            return leftValue == rightValue;

        return leftValue != rightValue;
    }
}
