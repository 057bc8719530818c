/*
 * Feature toggles, all true by default, that select the player's standard behaviors and
 * transitions, plus the move behavior to use, which is shown only while UseMovement is ticked.
 */
using UnityEngine;

public class Player_Settings_StandardFunctionality
{
    [FullInspector.InspectorHeader("Behaviors")]
    public bool UseMovement = true;
    public bool UseStandardJump = true, UseStandardSprint = true, UseStandardLook = true, UseStandardGravity = true,
    CheckForDistantGlowObjects = true, CheckForTriggerInteract = true, CheckForLinearMechanics = true, UseRigidbodySleep = true;

    [FullInspector.InspectorMargin(5)]
    public bool UseFootStepSounds = true;

    /// <summary>
    /// No initializer, so this stays null until it is assigned.
    /// </summary>
    [FullInspector.InspectorShowIf("UseMovement")][FullInspector.InspectorIndent]
    public Player_Behavior_StandardMove MoveToUse;

    [FullInspector.InspectorMargin(5)] [FullInspector.InspectorDivider] [FullInspector.InspectorHeader("Transitions")]
    public bool CheckForAirborne = true;
    public bool CheckForPickUpObject = true, CheckForShadowSinking = true;
}
