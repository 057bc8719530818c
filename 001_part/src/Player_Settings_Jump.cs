/*
 * Jump tuning split into two inspector categories. One holds plain numbers for a standard jump
 * with grace windows for pressing early and for taking off late; the other holds animation curves
 * describing an arc-style jump by height, distance and speed.
 */
using UnityEngine;

public class Player_Settings_Jump
{
    /// <summary>
    /// Attribute arguments must be compile-time constants, so the category names are consts; every
    /// field tagged with the same constant is grouped under one inspector category.
    /// </summary>
    const string STANDARD_JUMP_CATEGORY = "Standard Jump", ZELDA_JUMP_CATEGORY = "Zelda Jump";

    #region Jump Variables
    [FullInspector.InspectorTooltip("The velocity opposite gravity that the player will jump with.")]
    [FullInspector.InspectorCategory(STANDARD_JUMP_CATEGORY)]
    public float JumpHeight = 1f;

    [FullInspector.InspectorTooltip("If the player tries to jump, but hits 'jump' before hitting the ground, they will jump as soon as they land, if the time passed between clicking and landing is below this.")]
    [FullInspector.InspectorCategory(STANDARD_JUMP_CATEGORY)]
    public float PrematureJumpThreshold = 0.2f;
    [FullInspector.InspectorTooltip("Time the player can be airborne and still be allowed to jump (unless they're airborne as a result of jumping).")]
    [FullInspector.InspectorCategory(STANDARD_JUMP_CATEGORY)]
    public float AirborneJumpThreshold = 0.3f;

    /// <summary>
    /// The margin adds space above the first curve of the second category; these curves have no
    /// initializer in code, so their shapes come only from what is serialized.
    /// </summary>
    [FullInspector.InspectorTooltip("The height of the jump over time. Should basically be a bell curve.")]
    [FullInspector.InspectorCategory(ZELDA_JUMP_CATEGORY)]
    [FullInspector.InspectorMargin(5)]
    public AnimationCurve JumpHeightOverTime;
    [FullInspector.InspectorTooltip("The max height of the jump dependant on the distance.")]
    [FullInspector.InspectorCategory(ZELDA_JUMP_CATEGORY)]
    public AnimationCurve JumpMaxOverDistance;
    [FullInspector.InspectorTooltip("Horizontal speed over time. Constant speed: (0,0)->(1,1). Curve up or down: slows down or speeds up over time, respectively.")]
    [FullInspector.InspectorCategory(ZELDA_JUMP_CATEGORY)]
    public AnimationCurve JumpDistanceOverTime;
    [FullInspector.InspectorTooltip("Animations speed dependant on distance.")]
    [FullInspector.InspectorCategory(ZELDA_JUMP_CATEGORY)]
    public AnimationCurve SpeedDependantOnDistance;
    #endregion
}
