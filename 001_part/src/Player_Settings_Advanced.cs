/*
 * Tuning values for ground checks, gravity, slope handling, screen fades and a forward sphere
 * cast, shown in FullInspector with tooltips. The class has no logic of its own, so each value
 * only matters where other code reads it.
 */
using UnityEngine;

public class Player_Settings_Advanced
{
    [FullInspector.InspectorTooltip("How far down the spherical ground-checker looks directly downwards")]
    public float groundCheckDistance = 0.01f;
    [FullInspector.InspectorTooltip("The radius of the spherical ground-checker relative to the collider's radius")]
    public float shellRadius = 0.9f;

    public ScreenFade.Settings ShadowSinkFadeOutSettings;
    public ScreenFade.Settings KillzoneFadeOutSettings;
    public ScreenFade.Settings RespawnFadeInSettings;

    [FullInspector.InspectorTooltip("The minimum velocity the player can have, when not inputting movement, before the rigidbody goes to sleep. This will avoid gliding.")]
    public float SleepThreshold = 1f;

    [FullInspector.InspectorTooltip("Use a custom gravity force instead of the one specified in Unity Physics")]
    public bool UseCustomGravityForce;
    
    /// <summary>
    /// Shown in the inspector only while UseCustomGravityForce is ticked, but the field and its
    /// 9.84 default exist either way.
    /// </summary>
    [FullInspector.InspectorShowIf("UseCustomGravityForce")] [FullInspector.InspectorIndent]
    public float CustomGravityForce = 9.84f;
    
    public float FallingDownGravityMultiplier = 1.3f;
    /// <summary>
    /// All four modifiers share one declaration, so any attribute added above this line would apply
    /// to every one of them.
    /// </summary>
    public float SlopeUpwardsGravityModifier = 3, SlopeDownwardsGravityModifier = 3, 
        SlopeSlowSpeedGravityModifier = 0.9f, SlopeDownwardsSpeedModifier = 0.8f;

    public LayerMask ForwardSphereCastIgnoreMask;
    public float ForwardSphereCastRadius = 0.2f, ForwardSphereCastDistance = 1.4f;
}
