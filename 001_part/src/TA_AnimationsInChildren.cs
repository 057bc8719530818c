/*
 * Applies the same parameter changes to every Animator under this GameObject when the action
 * fires. Start hashes the enabled parameter names and fills AnimatorsInChildren by searching the
 * hierarchy, which replaces any Animators assigned in the inspector. Trigger then walks that array
 * and applies the bool, float, int and trigger settings to each Animator in turn.
 */
using FullInspector;
using UnityEngine;

public class TA_AnimationsInChildren : TriggerAction {

    public bool ShouldSaveState = true;
    public Animator[] AnimatorsInChildren;

    public bool SetBool;
    [InspectorName("Parameter Name")]
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetBool")]
    public string BoolParameter;
    [FullInspector.InspectorIndent]
    [InspectorName("Set Bool")]
    [InspectorShowIf("SetBool")]
    public BoolType NewBool;

    [InspectorDivider]

    public bool SetFloat;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetFloat")]
    [InspectorName("Parameter Name")]
    public string FloatParameter;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetFloat")]
    [InspectorName("Float")]
    public float NewFloat;

    [InspectorDivider]

    public bool SetInt;
    [InspectorName("Parameter Name")]
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetInt")]
    public string IntParameter;
    [InspectorName("Int")]
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetInt")]
    public int NewInt;

    [InspectorDivider]

    public bool SetTrigger;
    [InspectorName("Parameter Name")]
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetTrigger")]
    public string TriggerParameter;
    [InspectorShowIf("SetTrigger")]

    private bool error;

    /// <summary>
    /// A parameter whose name is empty keeps hash 0.
    /// </summary>
    private int boolID, floatID, intID, triggerID;

    public void Start() {
        InitializeAnimatorsInChildren();
    }

    void InitializeAnimatorsInChildren() {
        if (SetBool && BoolParameter != "") {
            boolID = Animator.StringToHash(BoolParameter);
        }
        if (SetFloat && FloatParameter != "") {
            floatID = Animator.StringToHash(FloatParameter);
        }
        if (SetInt && IntParameter != "") {
            intID = Animator.StringToHash(IntParameter);
        }
        if (SetTrigger && TriggerParameter != "") {
            triggerID = Animator.StringToHash(TriggerParameter);
        }
        // GetComponentsInChildren includes this GameObject itself and, by default, only active
        // objects. Animators added to the hierarchy after Start are not picked up.
        AnimatorsInChildren = GetComponentsInChildren<Animator>();
    }

    public override float Trigger() {
        // If the search found nothing, Trigger does nothing.
        if (AnimatorsInChildren.Length < 1) {
            return 0;
        }
        // Every enabled setting is applied to one Animator before the loop moves on to the next.
        for (int i = 0; i < AnimatorsInChildren.Length; i++) {
            if (SetBool) {
                bool newBoolValue;
                // Toggle reads each Animator separately. If one child holds true and another
                // false, both flip and stay opposite.
                if (NewBool == BoolType.SetToTrue) {
                    newBoolValue = true;
                }
                else if (NewBool == BoolType.SetToFalse) {
                    newBoolValue = false;
                }
                else {
                    // Toggle
                    newBoolValue = !AnimatorsInChildren[i].GetBool(boolID);
                }
                AnimatorsInChildren[i].SetBool(boolID, newBoolValue);
            }
            if (SetFloat) {
                AnimatorsInChildren[i].SetFloat(floatID, NewFloat);
            }
            if (SetInt) {
                AnimatorsInChildren[i].SetInteger(intID, NewInt);
            }
            if (SetTrigger) {
                AnimatorsInChildren[i].SetTrigger(triggerID);
            }
        }
        return 0;
    }

    /// <summary>
    /// The same three modes as TA_Animations.BoolType, declared separately here.
    /// </summary>
    public enum BoolType {SetToTrue, SetToFalse, Toggle}
}
