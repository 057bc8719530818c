/*
 * Movement tuning for the player, sorted into inspector categories named by the constants at the
 * top: ordinary walking and air control, shadow step, sinking, and shadow pull. Acceleration is
 * paired with curve modifiers. For each of ground and air, a flag chooses between one
 * omnidirectional top speed and separate forward, backward and strafe speeds. Another flag decides
 * whether the custom on-input drag values are shown. Many sinking and shadow fields are hidden
 * from the inspector but keep their code defaults. The nested RotateVelocity enum lists the
 * options for when velocity follows the player's rotation.
 */
using UnityEngine;

public class Player_Settings_Movement
{
    /// <summary>
    /// Attribute arguments must be compile-time constants, so the category names live here;
    /// changing one of these strings regroups every field that uses it.
    /// </summary>
    private const string STANDARD_MOVEMENT_CATEGORY = "Standard Movement", SHADOW_STEP_CATEGORY = "Shadow Step", SINKING_MOVEMENT_CATEGORY = "Sinking Movement", SHADOW_PULL_CATEGORY = "Shadow Pull";

    #region Movement Variables
    #region Global Movement
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorHeader("Acceleration")]
    [FullInspector.InspectorName("Slow Walk Multiplier")]
    [FullInspector.InspectorTooltip("The amount Acceleration will be multiplied with while walking slowly (either by trigger or holding shift.")]
    public float SlowWalkMultiplier = 0.5f;
    #endregion

    #region Ground Movement
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Grounded")]
    [FullInspector.InspectorTooltip("The acceleration applied on the player when inputting movement. Will be counteracted by the horizontal drag.")]
    public float AccelerationGrounded = 8;
    /// <summary>
    /// Two keys at (0,1) and (1,1) with flat tangents make a level line, so Evaluate returns 1 at
    /// any time from 0 to 1; for example, Evaluate(0.3) is 1.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Grounded Modifier")]
    public AnimationCurve AccelerationModifierGrounded = new AnimationCurve { keys = new[] { new Keyframe(0, 1, 0, 0), new Keyframe(1, 1, 0, 0) } };
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Airborne")]
    [FullInspector.InspectorTooltip("The acceleration applied on the player when inputting movement. Will be counteracted by the horizontal drag.")]
    public float AccelerationAirborne = 8;
    /// <summary>
    /// Has the same flat default as the grounded modifier, but is kept as a separate curve so
    /// airborne acceleration can be shaped on its own.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Airborne Modifier")]
    public AnimationCurve AccelerationModifierAirborne = new AnimationCurve { keys = new[] { new Keyframe(0, 1, 0, 0), new Keyframe(1, 1, 0, 0) } };
    #endregion

    #region Top Speeds
    /// <summary>
    /// This flag and its airborne counterpart choose which speed fields the inspector shows. Off
    /// shows the single omnidirectional value, and on shows forward, backward and strafe instead;
    /// the hidden fields keep their values.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorHeader("Top Speeds")]
    [FullInspector.InspectorTooltip("Set to 'true', if you want the player to have separate topspeeds depending on the direction he's traveling on the ground.")]
    [FullInspector.InspectorName("Separate Grounded Speeds")]
    public bool SeparateDirectionSpeedsGrounded;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Separate Airborne Speeds")]
    [FullInspector.InspectorTooltip("Set to 'true', if you want the player to have separate topspeeds depending on the direction he's traveling in the air.")]
    public bool SeparateDirectionSpeedsAirborne;
    /// <summary>
    /// Keys at (0,0) and (1,1) with zero tangents make an ease-in, ease-out S-curve rather than a
    /// straight line. Evaluate(0.25) gives about 0.16 (3·0.25² − 2·0.25³), Evaluate(0.5) gives 0.5,
    /// and Evaluate(0.75) gives about 0.84.
    /// </summary>
    [FullInspector.InspectorTooltip("Bend downwards to make strafing less sensitive, and vice versa")]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Movement Direction Curve")]
    public AnimationCurve MovementDirectionCurve = new AnimationCurve { keys = new[] { new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0) } };
    /// <summary>
    /// The default grounded speeds are not matched across modes: 30 when omnidirectional against 8,
    /// 4 and 4 when directional. Flipping the flag therefore swaps in quite different numbers
    /// unless they are retuned.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorHideIf("SeparateDirectionSpeedsGrounded")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Omnidirectional")]
    public float SpeedGrounded = 30f;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("SeparateDirectionSpeedsGrounded")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Forward")]
    public float ForwardSpeedGrounded = 8f;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("SeparateDirectionSpeedsGrounded")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Backward")]
    public float BackwardSpeedGrounded = 4f;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("SeparateDirectionSpeedsGrounded")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Strafe")]
    public float StrafeSpeedGrounded = 4f;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorHideIf("SeparateDirectionSpeedsAirborne")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Omnidirectional")]
    public float SpeedAirborne = 5;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("SeparateDirectionSpeedsAirborne")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Forward")]
    public float ForwardSpeedAirborne = 8f;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("SeparateDirectionSpeedsAirborne")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Backward")]
    public float BackwardSpeedAirborne = 4f;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("SeparateDirectionSpeedsAirborne")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorName("Strafe")]
    public float StrafeSpeedAirborne = 4f;
    #endregion

    #region Rotate Velocity
    /// <summary>
    /// Neither field has an initializer, so both start at RotateVelocity.Always, the first enum
    /// member with value 0.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorHeader("Rotate Velocity")]
    [FullInspector.InspectorName("Grounded")]
    [FullInspector.InspectorTooltip("Indicate whether/when to rotate the rigidbody velocity with the rotation of the player.")]
    public RotateVelocity RotateVelocityWithPlayerGrounded;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Airborne")]
    [FullInspector.InspectorTooltip("Indicate whether/when to rotate the rigidbody velocity with the rotation of the player.")]
    public RotateVelocity RotateVelocityWithPlayerAirborne;
    #endregion

    #region Drag
    /// <summary>
    /// The two on-input horizontal drag values below are shown only while this is ticked. The
    /// no-input drags further down are always shown.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorHeader("Drag")]
    [FullInspector.InspectorTooltip("If set to 'false', it will calculate a drag that will ensure you can't exceed precisely the indicated top speed.")]
    public bool UseCustomOnInputDrag;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("UseCustomOnInputDrag")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorTooltip("Drag applied only perpendicular to gravity.")]
    [FullInspector.InspectorName("Horizontal Grounded")]
    public float OnInputHorizontalDragGrounded = 5;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)] [FullInspector.InspectorShowIf("UseCustomOnInputDrag")] [FullInspector.InspectorIndent]
    [FullInspector.InspectorTooltip("Drag applied only perpendicular to gravity.")]
    [FullInspector.InspectorName("Horizontal Airborne")]
    public float OnInputHorizontalDragAirborne = 5;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorHeader("No Input Horizontal Drag")]
    [FullInspector.InspectorName("Grounded")]
    [FullInspector.InspectorTooltip("Drag applied on the player, when the player is grounded and has let go of the control stick.")]
    public float NoInputGroundDrag = 5;
    [FullInspector.InspectorCategory(STANDARD_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Airborne")]
    [FullInspector.InspectorTooltip("Drag applied on the player, when the player is in the air and has let go of the control stick.")]
    public float NoInputAirDrag = 1;
    #endregion

    /// <summary>
    /// The range only bounds the inspector slider to 1–5; values assigned in code are not limited
    /// by it, and the default of 3 sits inside the range.
    /// </summary>
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorRange(1, 5)]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorName("Shadow Sinking Duration")]
    public float SinkDuration = 3f;

    #region Vaulting
    /// <summary>
    /// Filed under the sinking category but hidden from the inspector, so its default of 1.5 cannot
    /// be edited there.
    /// </summary>
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    [FullInspector.InspectorDivider]
    public float VaultCheckDistance = 1.5f;
    #endregion

    #region Shadow Sinking Movement
    /// <summary>
    /// Both shadow step values are hidden from the inspector, so their code defaults of 12 and 1
    /// cannot be changed there.
    /// </summary>
    [FullInspector.InspectorCategory(SHADOW_STEP_CATEGORY)] [HideInInspector]
    [FullInspector.InspectorDivider]
    [FullInspector.InspectorName("Movement Speed")]
    public float ShadowStepMovementSpeed = 12;
    [FullInspector.InspectorCategory(SHADOW_STEP_CATEGORY)] [HideInInspector]
    [FullInspector.InspectorName("Camera Animation Speed")]
    public float ShadowStepCameraAnimationSpeed = 1;

    /// <summary>
    /// Unlike the acceleration curves, these three curves get no keys in code, so their shape comes
    /// only from serialized data.
    /// </summary>
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Sink Multiplier Curve")]
    public AnimationCurve SinkMultiplierCurve;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Speed Multiplier Curve")]
    public AnimationCurve SpeedMultiplierCurve;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)]
    [FullInspector.InspectorName("Look Multiplier Curve")]
    public AnimationCurve LookMultiplierCurve;
    #endregion
    #region Shadow Woosh Movement
    /// <summary>
    /// The shadow pull threshold and force range are all hidden. MinForce (10) and MaxForce (50)
    /// share one declaration and therefore the attributes above it.
    /// </summary>
    [FullInspector.InspectorCategory(SHADOW_PULL_CATEGORY)] [HideInInspector]
    [FullInspector.InspectorDivider]
    public float SuckIntoWallShadowDistanceThreshold = 1f;
    [FullInspector.InspectorCategory(SHADOW_PULL_CATEGORY)] [HideInInspector]
    public float MaxForce = 50f, MinForce = 10f;
    #endregion
    #region Sinking Drag Variables
    /// <summary>
    /// The attached inspector comment states the formula these fields belong to. The horizontal
    /// defaults (multiplier 20, constant 2, timer on) differ from the vertical ones (1, 1, timer
    /// off), so the two axes are tuned independently.
    /// </summary>
    [FullInspector.InspectorComment("DragMultiplier * TimeIncrease * -PlayerVelocity + DragConstant")]
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    public float horizontalDragMultiplier = 20;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    public float horizontalDragConstant = 2;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    public bool horizontalUseTimer = true;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    [FullInspector.InspectorDivider] public float verticalDragMultiplier = 1;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    public float verticalDragConstant = 1;
    [FullInspector.InspectorCategory(SINKING_MOVEMENT_CATEGORY)] [HideInInspector]
    public bool verticalUseTimer = false;
    #endregion

    /// <summary>
    /// Members take the implicit values 0 to 3 in declaration order. Reordering them changes which
    /// option the uninitialized RotateVelocity fields start as.
    /// </summary>
    public enum RotateVelocity { Always, OnInput, NoInput, Never }
    #endregion
}
