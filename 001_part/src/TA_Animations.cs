/*
 * Drives one Animator's parameters when the action fires, and stores and restores that Animator's
 * state through ISavable. The Animator and the parameter name hashes are resolved lazily on the
 * first call to Trigger, Save or Reload, and _hasBeenInitialized records the result. Each of the
 * four parameter kinds has its own enable flag, name and value. Save and Reload handle bool, float
 * and int values plus the current state of layer 0, but triggers are not saved.
 */
using System.Security.AccessControl;
using FullInspector;
using UnityEngine;

public class TA_Animations : TriggerAction, ISavable {

    public Animator Animator;
    public bool UseMainCameraAnimator;

    public bool SetBool;
    [InspectorName("Parameter Name")]
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetBool")]
    public string BoolParameter;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("SetBool")]
    [InspectorName("Set Bool")]
    public BoolType NewBool;
    
    [InspectorDivider]

    public bool SetFloat;
    [FullInspector.InspectorIndent]
    [InspectorName("Parameter Name")]
    [InspectorShowIf("SetFloat")]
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
    /// Hashes of the parameter names; a name left empty keeps its ID at 0.
    /// </summary>
    private int boolID, floatID, intID, triggerID;
    private bool _hasBeenInitialized;

    /// <summary>
    /// When false, Save and Reload return without touching the SaveData or the Animator.
    /// </summary>
    public bool ShouldSaveState = true;

    /// <summary>
    /// Uses the camera root animator when requested and the player manager is ready; otherwise it
    /// falls back to an Animator on this GameObject.
    /// </summary>
    void InitializeAnimator() {
        if (UseMainCameraAnimator && Player_Manager.Instance != null && Player_Manager.Instance.Common != null) {
            Animator = Player_Manager.Instance.Common.CameraRootAnimator;
        }
        if (Animator == null) {
            Animator = GetComponent<Animator>();
        }
        // With no Animator the component disables itself and sets the error flag. It returns
        // before setting _hasBeenInitialized, so each later call runs this lookup again.
        if (Animator == null) {
            enabled = false;
            error = true;
            return;
        }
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
        _hasBeenInitialized = true;
    }

    public override float Trigger() {
        if (!_hasBeenInitialized) {
            InitializeAnimator();
        }
        if (Animator == null || error) {
            return 0;
        }
        if (SetBool) {
            bool newBoolValue;
            // Toggle reads the Animator's current value, so two triggers in a row restore the
            // original bool.
            if (NewBool == BoolType.SetToTrue) {
                newBoolValue = true;
            }
            else if (NewBool == BoolType.SetToFalse) {
                newBoolValue = false;
            }
            else {
                // Toggle
                newBoolValue = !Animator.GetBool(boolID);
            }
            Animator.SetBool(boolID, newBoolValue);
        }
        if (SetFloat) {
            Animator.SetFloat(floatID, NewFloat);
        }
        if (SetInt) {
            Animator.SetInteger(intID, NewInt);
        }
        if (SetTrigger) {
            Animator.SetTrigger(triggerID);
        }
        return 0;
    }

    public void Save(SaveData save) {
        // Not saving if saving the state is turned off
        if (!ShouldSaveState) {
            return;
        }

        // Initialize it if it's not already initialized (maybe by Trigger())
        if (!_hasBeenInitialized) {
            InitializeAnimator();
        }
        // Not saving if there's no Animator (or an error in initialization)
        if (Animator == null) {
            return;
        }

        // Only layer 0's full path hash is stored; other layers are not captured.
        save.SavedHashInt = Animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        if (SetBool) {
            save.SavedBool = Animator.GetBool(boolID);
        }
        if (SetFloat) {
            save.SavedFloat = Animator.GetFloat(floatID);
        }
        if (SetInt) {
            save.SavedInt = Animator.GetInteger(intID);
        }
    }

    public void Reload(SaveData save) {
        // Not loading if saving the state is turned off
        if (!ShouldSaveState) {
            return;
        }

        // Initialize it if it's not already initialized (maybe by Trigger())
        if (!_hasBeenInitialized) {
            InitializeAnimator();
        }
        // Not loading if there's no Animator (or an error in initialization)
        if (Animator == null) {
            return;
        }

        // The saved state is played before the parameters are reapplied, so the transitions
        // evaluated next see the restored values.
        Animator.Play(save.SavedHashInt);
        if (SetBool) {
            Animator.SetBool(boolID, save.SavedBool);
        }
        if (SetFloat) {
            Animator.SetFloat(floatID, save.SavedFloat);
        }
        if (SetInt) {
            Animator.SetInteger(intID, save.SavedInt);
        }
    }

    /// <summary>
    /// Toggle inverts the parameter's current value instead of writing a fixed one.
    /// </summary>
    public enum BoolType {SetToTrue, SetToFalse, Toggle}
}
