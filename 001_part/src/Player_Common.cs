/*
 * Holds the player's shared data and per-frame physics helpers, which every player state receives
 * from Player_Manager instead of reaching into components themselves. It is a plain class with no
 * Unity callbacks of its own, so UpdateCommon, FixedUpdateCommon and LateUpdateCommon must be
 * driven from outside. UpdateCommon caches DeltaTime first, and GroundCheck in LateUpdateCommon
 * relies on it. Each frame, the forward raycast caches the transform under the player's aim, and
 * TryGetComponentInForwardView reads that cache. ResetAllPlayerSettings restores physics,
 * multipliers, camera and GUI, then raises one of two static events depending on whether the scene
 * is fully reloading.
 */
using FullInspector;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;
using System;
using PDTAAFork.Scripts;
using Rewired;
using Tayx.Graphy;

public class Player_Common
{
    public delegate void ResetAllPlayerSettingsDelegate();

    /// <summary>
    /// Raised only when ResetAllPlayerSettings runs with fullReloadOfScene true. The death event
    /// below is raised in every other call. Both are static, so subscribers need no reference to
    /// this instance.
    /// </summary>
    public static event ResetAllPlayerSettingsDelegate OnResettingPlayerSettingsByReloadingScene;
    public static event ResetAllPlayerSettingsDelegate OnResettingPlayerSettingsOnLevelDeath;

    public Player_Settings_Movement PlayerMovementSettings = new Player_Settings_Movement();
    public Player_Settings_Jump PlayerJumpSettings = new Player_Settings_Jump();
    public Player_Settings_Advanced PlayerAdvancedSettings = new Player_Settings_Advanced();
    public Player_Settings_Look PlayerLookSettings = new Player_Settings_Look();

    public GameObject PlayerGameObject;
    public Rigidbody PlayerRigidbody;
    public Transform PlayerBodyTransform, PlayerCameraTransform;
    public Vector3 CameraDefaultLocalPosition;
    public float DeltaTime { get; private set; }
    public float FixedDeltaTime { get; private set; }
    public Camera PlayerCamera;
    public CapsuleCollider PlayerCollider;
    public PlayerTriggerManager PlayerTriggerManager;
    public InputBase PlayerInput;
    public ShadowFinder PlayerShadowFinder;
    public Loading_RootManager LoadingRootManager;
    public Savable_Player SavablePlayer;
    public CharacterAudio CharacterAudio;
    public MusicManager MusicManager;
    public AudioLogManager AudioLogManager;
    public VibrationManager VibrationManager;
    public SteamManager SteamManager;
    public SteamAchievementManager AchievementManager;
    public PlayerFadeInManager PlayerFadeInManager;
    public HxVolumetricCamera HxVolumetricCamera;
    public SSR SSR;
    public ToonEdgeDetection ToonEdgeDetection;
    public ShadowDeathEffect ShadowDeathEffect;
    public ThreeEyedGames.DecaliciousRenderer Decalicious;
    public GlowController GlowController;
    public PostProcessLayer PostProcessLayer;
    public PostProcessVolume DefaultCameraPostProcessVolume;
    public TemporalReprojection TemporalReprojection;
    public AdaptiveSharpness AdaptiveSharpness;
    public ContrastBrightnessGammaCorrection GammaCorrection;
    public GraphyManager GraphyManager;
    public PerformanceLogger PerformanceLogger;

    public CameraVolumeManager CameraVolumeManager;

    /// <summary>
    /// Only a full scene reload in ResetAllPlayerSettings puts this back to 1. A level death leaves
    /// it as it was.
    /// </summary>
    public float LevelSpecificMovementMultiplier = 1f;
    /// <summary>
    /// The START_* values are what the three Reset*Modifiers methods restore.
    /// </summary>
    private readonly float START_EXTERNAL_SPEED_MULTIPLIER = 1f;
    public float ExternalSpeedMultiplier;
    private readonly float START_EXTERNAL_LOOK_MULTIPLIER = 1f;
    public float ExternalLookMultiplier;
    private readonly float START_EXTERNAL_GRAVITY_MULTIPLIER = 1f;
    public float ExternalGravityMultiplier;

    public bool RestrainJumping;
    public bool IsGroundedOnMovingPlatform;
    public MovingObject MovingObjectPlayerIsGroundedTo;
    public Vector3 GroundHitPoint;

    public Animator CameraRootAnimator;

    public Vector3 DesiredMove;
    public bool GravityActivated;

    public bool IsMovingForward, IsMovingBackward, IsMovingRight, IsMovingLeft;
    public MenuManager MenuManager;
    private RaycastHit _forwardHit;
    private Transform _forwardHitColliderTran;
    /// <summary>
    /// While true, UpdateForwardSphereCastHitData clears the cached forward transform, so
    /// TryGetComponentInForwardView reports nothing in view.
    /// </summary>
    public bool CurrentlyInZoneWherePortableCannotBePickedUp { get; set; }
    /// <summary>
    /// Kept in the range 0 to 1 by UpdateMiscVariables. For example, 0.98 plus a 0.05 frame gives
    /// 1, not 1.03.
    /// </summary>
    public float TimeSinceLastJump;

    // constructor
    public Player_Common()
    {
        // Without these calls the three multiplier fields would keep the float default of 0
        // instead of 1.
        ResetExternalSpeedModifiers();
        ResetExternalLookModifiers();
        ResetExternalGravityModifiers();
    }

    #region MONOBEHAVIOUR

    /// <summary>
    /// DeltaTime must be cached before the other two steps, because UpdateMiscVariables adds it
    /// here and GroundCheck adds it later in LateUpdateCommon.
    /// </summary>
    public void UpdateCommon()
    {
        UpdateCachedDeltaTime();
        UpdateForwardSphereCastHitData();
        UpdateMiscVariables();
    }

    public void FixedUpdateCommon()
    {
        UpdateCachedFixedDeltaTime();
    }

    /// <summary>
    /// GroundCheck runs first so IsGrounded is current for this frame. GroundedTime grows only
    /// while grounded and not sinking or respawning; any other frame resets it to 0. This uses
    /// Time.deltaTime directly rather than the cached DeltaTime.
    /// </summary>
    public void LateUpdateCommon()
    {
        GroundCheck();
        if (!Player_Manager.Instance.CurrentlySinkingOrRespawning && IsGrounded)
        {
            GroundedTime += Time.deltaTime;
        }
        else
        {
            GroundedTime = 0f;
        }

        // Snapshot of the body's velocity after this frame's movement, kept for code that reads it
        // later.
        LateUpdateVelocity = PlayerRigidbody.velocity;
    }
    #endregion

    public Vector3 GroundContactNormal { get; private set; }
    public bool IsGrounded = true;

    public Vector3 LateUpdateVelocity = Vector3.zero;
    public float PreviousBodyAngle; // the body's yaw the velocity was last turned to

    /// <summary>
    /// Used by GroundCheck as the cast direction. When airborne, GroundContactNormal becomes its
    /// negation: (0,1,0) for the default down.
    /// </summary>
    public Vector3 GravityDirection = Vector3.down;
    public float TimeSinceLastGrounded { get; private set; }
    public float GroundedTime { get; private set; }


    #region GENERIC MOVEMENT UTILITIES
    public void AccelerateInDirection(Vector3 desiredMove)
    {
        PlayerRigidbody.AddForce(desiredMove, ForceMode.Acceleration);
    }

    public void SetCharacterLocalRotation(Quaternion characterRotation)
    {
        PlayerBodyTransform.localRotation = characterRotation;
    }

    public void AddCharacterLocalRotation(Quaternion characterRotation)
    {
        // Multiplying on the right applies the rotation about the body's own current axes, not its
        // parent's.
        PlayerBodyTransform.localRotation = PlayerBodyTransform.localRotation * characterRotation;
    }

	public void AddCharacterRotation(Quaternion characterRotation)
	{
		// Same right-hand composition as above, but on the world rotation, so a parent such as a
		// moving platform is not bypassed in the result.
		PlayerBodyTransform.rotation = PlayerBodyTransform.rotation * characterRotation;
	}

    public void SetCameraLocalRotation(Quaternion cameraRotation)
    {
        StereoFix.LookFix.SetLocalRotation(PlayerCameraTransform, cameraRotation);
    }

    public Vector3 GetForwardFloorPoint()
    {
        return GetForwardFloorHit().point;
    }

    public readonly float MAX_FLOOR_CHECK_DISTANCE = 0.5f;
    RaycastHit GetForwardFloorHit()
    {
        // The cast starts half a unit ahead of the body along the move input. A zero DesiredMove
        // normalizes to zero, so the cast then starts at the body itself.
        Vector3 castOrigin = PlayerBodyTransform.position + DesiredMove.normalized * MAX_FLOOR_CHECK_DISTANCE;

        RaycastHit hit;
        // Sweeps a 0.25-radius sphere up to 2 units straight down against the shadow finder's
        // layers. The hit is returned whether or not anything was struck.
        if (Physics.SphereCast(castOrigin, .25f, Vector3.down, out hit, 2f, PlayerShadowFinder.ObjectsToHitLayerMask))
        {
            Vector3 pointOnFloor = hit.point + hit.normal * 0.01f;
        }
        return hit;
    }

    void UpdateForwardSphereCastHitData()
    {
        // Clearing the cache here, not only skipping the cast, makes the forward view empty inside
        // such zones. Without it, a target seen before entering would linger.
        if (CurrentlyInZoneWherePortableCannotBePickedUp)
        {
            _forwardHitColliderTran = null;
            return;
        }

        StereoFix.Hands.AimRay(PlayerAdvancedSettings.ForwardSphereCastDistance, PlayerAdvancedSettings.ForwardSphereCastIgnoreMask);
        // Casts from the StereoFix aim origin along its aim direction, not simply the camera's
        // forward, using the same distance the aim ray was given.
        _forwardHit = GetRayCastHit(PlayerAdvancedSettings.ForwardSphereCastDistance, StereoFix.Hands.AimForward(PlayerCameraTransform));
        if (_forwardHit.collider != null)
        {
            _forwardHitColliderTran = _forwardHit.collider.transform;
        }
        else
        {
            _forwardHitColliderTran = null;
        }
    }

    RaycastHit GetRayCastHit(float distance, Vector3 direction)
    {
        RaycastHit hit;
        // The settings mask lists layers to skip, so it is inverted. For example, an ignore mask
        // with only bit 2 set becomes a mask of every layer except layer 2.
        int modifiedMask = ~(int)PlayerAdvancedSettings.ForwardSphereCastIgnoreMask;
        if (Physics.Raycast(StereoFix.Hands.AimOrigin(PlayerCameraTransform), direction, out hit, distance, modifiedMask, QueryTriggerInteraction.UseGlobal))
        {
            // The debug line starts at the camera position, which can differ from the aim origin
            // the ray actually used, and is drawn only on a hit.
            Debug.DrawRay(PlayerCameraTransform.position, direction * distance, Color.red);
        }
        return hit;
    }

    RaycastHit GetSphereCastHit(float radius, float distance, Vector3 direction)
    {
        RaycastHit hit;
        int modifiedMask = ~(int)PlayerAdvancedSettings.ForwardSphereCastIgnoreMask;
        // Uses the same inverted mask but starts at the camera position instead of the aim origin.
        // The hit is returned regardless of the cast result.
        Physics.SphereCast(PlayerCameraTransform.position, radius, direction, out hit, distance, modifiedMask, QueryTriggerInteraction.UseGlobal);
        return hit;
    }

    /// <summary>
    /// Returns which side of fwd the target lies on around the up axis: 1, -1, or 0 when parallel.
    /// Example: fwd (0,0,1), target (1,0,0), up (0,1,0) gives cross (0,1,0), dot 1, so 1 is
    /// returned, which is to the right in Unity's left-handed space.
    /// </summary>
    public float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), up);
        if (dir != 0f)
        {
            return Mathf.Sign(dir);
        }
        return 0f;
    }

    /// <summary>
    /// The caller keeps targetComponent and targetTransform between calls as a cache. The component
    /// search reruns only when the forward transform changes; otherwise the previous result is
    /// reported again. A null forward transform yields a null component and false.
    /// </summary>
    public bool TryGetComponentInForwardView(Type targetType, ref Component targetComponent, ref Transform targetTransform)
    {
        if (_forwardHitColliderTran != targetTransform)
        {
            targetTransform = _forwardHitColliderTran;
            targetComponent = GetComponentInTransformOfType(targetTransform, targetType);
        }

        if (targetComponent != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches the hit transform and all its children first. It then walks up through the
    /// ancestors, checking each ancestor alone, not its other children. Returns null when nothing
    /// is found or tran is null.
    /// </summary>
    public Component GetComponentInTransformOfType(Transform tran, Type type)
    {
        if (tran == null)
        {
            return null;
        }

        Component foundComponent = tran.GetComponentInChildren(type);
        tran = tran.parent;
        while (foundComponent == null && tran != null)
        {
            foundComponent = tran.GetComponent(type);
            tran = tran.parent;
        }
        return foundComponent;
    }

    public bool IsObjectOfType(System.Object component, Type type)
    {
        // Matches the exact type or any class derived from it. An interface type never matches,
        // because IsSubclassOf ignores implemented interfaces. GetType is called on component, so
        // it must not be null.
        return component.GetType() == type || component.GetType().IsSubclassOf(type);
    }

    #endregion

    #region EXTERNAL MODIFIERS

    public void ResetExternalSpeedModifiers()
    {
        ExternalSpeedMultiplier = START_EXTERNAL_SPEED_MULTIPLIER;
    }

    public void ResetExternalLookModifiers()
    {
        ExternalLookMultiplier = START_EXTERNAL_LOOK_MULTIPLIER;
    }

    public void ResetExternalGravityModifiers()
    {
        ExternalGravityMultiplier = START_EXTERNAL_GRAVITY_MULTIPLIER;
    }

    /// <summary>
    /// Clears every title and wake-up animator flag and raises the reset-to-default flag. It also
    /// turns off overload SSR and all camera volumes, and re-enables shadow sinking.
    /// </summary>
    void GoToDefaultCameraState()
    {
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.TITLE_SCREEN_ANIMATION, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_START_ROOM_DIZZY_IDLE, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_START_ROOM_DIZZY, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_ELEVATOR_CRASH_IDLE, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_ELEVATOR_CRASH, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_OVERLOAD_EVENT, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.RESET_TO_DEFAULT_POV_ANIMATION, true);
        Player_Manager.Instance.Common.SSR.DisableOverloadSSR();
        Player_Manager.Instance.Common.CameraVolumeManager.DisableAllCameraVolumes();
        ShadowFinder.SHADOW_SINKING_DISABLED = false;
    }

    /// <summary>
    /// Restores physics, multipliers, collider, portables, camera position, GUI and the death
    /// effect every time, then optionally returns to the standard state. After that, exactly one of
    /// two paths runs: a full reload resets level-wide globals and raises the reload event,
    /// otherwise the level-death event is raised.
    /// </summary>
    public void ResetAllPlayerSettings(bool goToStandardState = true, bool fullReloadOfScene = false)
    {
        //We always to the below as of right now
        if (PlayerRigidbody != null)
        {
            PlayerRigidbody.isKinematic = false;
            PlayerRigidbody.velocity = Vector3.zero;
        }

        ResetExternalSpeedModifiers();
        ResetExternalGravityModifiers();
        ResetExternalLookModifiers();

        if (PlayerCollider != null)
        {
            PlayerCollider.enabled = true;
        }

        PortableObject.DetachAllPortables();

        if (PlayerCameraTransform != null)
        {
            PlayerCameraTransform.localPosition = CameraDefaultLocalPosition;
        }

        if (GameplayGUIManager.Instance != null)
        {
            GameplayGUIManager.Instance.HideGameGUI(false);
        }

        if (ShadowDeathEffect != null)
        {
            ShadowDeathEffect.enabled = true;
            ShadowDeathEffect.StopEffect();
        }

        if (goToStandardState)
        {

            // Player_Manager.SetState does not skip the current state, so Standard exits and
            // re-enters even if it is already active.
            Player_Manager.Instance.SetState(typeof(Player_State_Standard));
        }

        if (fullReloadOfScene)
        {
            GoToDefaultCameraState();
            Player_Manager.Instance.Common.LevelSpecificMovementMultiplier = 1f;
            Player_State_ShadowSinking.ShadowSinkDurationMultiplier = 1f;
            SaveCondition_Player.ToggleGroundedConditionForDex(false);
            Loading_ConnectionHallManager.CURRENTLY_PERFORMING_CONNECTION_HALL_LOADING = false;
            CameraShakeSettings.StopCameraShake(null);

            if (OnResettingPlayerSettingsByReloadingScene != null)
            {
                OnResettingPlayerSettingsByReloadingScene();
            }
        }

        if (!fullReloadOfScene && OnResettingPlayerSettingsOnLevelDeath != null)
        {
            OnResettingPlayerSettingsOnLevelDeath();
        }
    }
    #endregion

    /// <summary>
    /// With this at 0, the next landing cannot exceed GroundCheck's 0.2-second threshold, so no
    /// Land animation plays after a snap or reload.
    /// </summary>
    public void ResetTimeSinceLastGroundedToPreventCameraBumpOnReload()
    {
        TimeSinceLastGrounded = 0f;
    }

    void GroundCheck()
    {
        bool wasGrounded = IsGrounded;
        IsGrounded = false;
        Vector3 spherePosition;

        // Worked example: collider radius 0.5, shellRadius 0.9, height 2 and groundCheckDistance
        // 0.1 give a sphere radius of 0.45 and a cast distance of 1 - 0.45 + 0.1 = 0.65.
        float radius = PlayerCollider.radius * PlayerAdvancedSettings.shellRadius;
        float distance = PlayerCollider.height / 2.0f - radius + PlayerAdvancedSettings.groundCheckDistance;

        RaycastHit hitInfo;
        Vector3 gravityDirection = GravityDirection;


        spherePosition = PlayerBodyTransform.position;
        Debug.DrawRay(PlayerBodyTransform.position, Vector3.Normalize(gravityDirection) * distance, Color.cyan);
        // The mask comes from the physics collision matrix for the player's own layer, and
        // triggers are ignored. A hit counts as ground only if its layer is also in the shadow
        // finder's walkable layers.
        if (Physics.SphereCast(spherePosition, radius, gravityDirection, out hitInfo, distance, GetCollisionLayerMask(PlayerGameObject.layer), QueryTriggerInteraction.Ignore))
        {
            int hitLayer = hitInfo.collider.transform.gameObject.layer;
            if (StaticHelperClass.IsInsideLayerMask(Player_Manager.Instance.Common.PlayerShadowFinder.WalkableLayers, hitLayer))
            {
                GroundContactNormal = hitInfo.normal;
                GroundHitPoint = hitInfo.point;
                Vector3 pointOfNormalHit = PlayerBodyTransform.position + GravityDirection * hitInfo.distance;
                IsGrounded = true;
            }
        }

        if (IsGrounded)
        {
            if (!wasGrounded)
            {
                // Only falls longer than 0.2 seconds play the Land animation, so brief gaps such
                // as step edges do not.
                if (TimeSinceLastGrounded > 0.2f)
                {
                    CameraRootAnimator.applyRootMotion = false;
                    CameraRootAnimator.SetBool("Land", true);
                }
            }

            TimeSinceLastGrounded = 0f;
    
            // hitInfo is valid here, because IsGrounded is set only inside the successful cast
            // branch.
            SetGroundedToMovingObject(GetMovingObject(hitInfo));
        }
        else
        {
            // Uses the DeltaTime cached in UpdateCommon.
            TimeSinceLastGrounded += DeltaTime;
            GroundContactNormal = -GravityDirection;
            SetGroundedToMovingObject(null);
        }
    }

    MovingObject GetMovingObject(RaycastHit hitInfo)
    {
        // Looks only on the hit transform (the rigidbody's or collider's object), not on its
        // parents.
        return hitInfo.transform.GetComponent<MovingObject>();
    }

    /// <summary>
    /// Stepping off a platform, standing on nothing while still scaled, or any scene loading all
    /// unparent the body and reset its scale. Stepping from platform A directly onto platform B
    /// takes the second branch and reparents to B. Staying on the same platform changes nothing.
    /// </summary>
    void SetGroundedToMovingObject(MovingObject movingObject)
    {
        //If we are leaving the MovingObject or we are grounded to a new object or the loading manager is loading a scene
        if ((MovingObjectPlayerIsGroundedTo != null && movingObject == null) ||
            (movingObject == null && PlayerBodyTransform.localScale != Vector3.one) ||
            Loading_RootManager.CurrentlyLoadingManualScene)
        {
            PlayerBodyTransform.localScale = Vector3.one;
            PlayerBodyTransform.parent = null;
            IsGroundedOnMovingPlatform = false;
            MovingObjectPlayerIsGroundedTo = null;
            return;
        }
        //If we are walking onto a new MovingObject
        if (movingObject != null && MovingObjectPlayerIsGroundedTo != movingObject)
        {
            PlayerBodyTransform.parent = movingObject.transform;
            IsGroundedOnMovingPlatform = true;
            MovingObjectPlayerIsGroundedTo = movingObject;
            CustomDebug.Log("Childing player to moving object: " + movingObject.name,DebugType.State,movingObject);
        }
    }

    /// <summary>
    /// Sets bit i whenever the physics matrix lets layerID collide with layer i. For example, if
    /// layer 8 ignores only layer 9, the result has all 32 bits set except bit 9. GroundCheck
    /// rebuilds the mask on every call.
    /// </summary>
    public static LayerMask GetCollisionLayerMask(int layerID)
    {
        //Get the total number of layers we can assign
        int numLayers = 32; //Unity uses 32 layers

        LayerMask collisionMask;
        collisionMask = new LayerMask();

        //For all the layers
        for (int i = 0; i < numLayers; i++)
        {
            //Check to see if the baseLayer and layer are set to collide
            if (!Physics.GetIgnoreLayerCollision(layerID, i))
            {
                //If so, set the LayerMask to collide
                collisionMask = (int)collisionMask | (1 << i);
            }
        }
        return collisionMask;
    }

    void UpdateCachedDeltaTime()
    {
        DeltaTime = Time.deltaTime;
    }

    void UpdateCachedFixedDeltaTime()
    {
        FixedDeltaTime = Time.fixedDeltaTime;
    }

    void UpdateVariableOverTime(ref float timeVariable)
    {
        timeVariable += DeltaTime;
    }

    void UpdateVariableOverFixedTime(ref float timeVariable)
    {
        timeVariable += FixedDeltaTime;
    }

    void UpdateMiscVariables()
    {
        // Clamp01 caps the timer at 1 second, so it only measures recent jumps.
        TimeSinceLastJump = Mathf.Clamp01(TimeSinceLastJump + DeltaTime);
    }
}
