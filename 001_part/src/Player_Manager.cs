/*
 * Runs the player as a singleton and drives a state machine over the Player_State_Base components
 * on the same object. Awake keeps the first instance, activates children and spawns the menu
 * manager. It then builds the shared Player_Common, gives it to every state, disables them all and
 * enters the standard state before snapping to the ground. SetState exits and disables the current
 * state, remembers it and its passed object, then enables and enters the new one, so only one
 * state stays enabled. Each Update copies the active state's elements and ticks the StereoFix
 * helpers. One frame after Start, the static OnLateStart delegate fires.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using FullInspector;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using PDTAAFork.Scripts;

/// <summary>
/// GetAllStates collects whatever state components exist, and these attributes make sure each type
/// SetState is asked for is present.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Player_State_Airborne))]
[RequireComponent(typeof(Player_State_CarryingObject))]
[RequireComponent(typeof(Player_State_Vaulting))]
[RequireComponent(typeof(Player_State_Respawn))]
[RequireComponent(typeof(Player_State_ShadowSinking))]
[RequireComponent(typeof(Player_State_NoClip))]
[RequireComponent(typeof(Player_State_StopAndLook))]
[RequireComponent(typeof(Player_State_Standard))]
[RequireComponent(typeof(Player_State_Useless))]
[RequireComponent(typeof(Player_State_Falling))]
[RequireComponent(typeof(Player_State_CameraNudging))]
[RequireComponent(typeof(Player_State_StandardWithoutJumping))]
[RequireComponent(typeof(Player_State_EnvironmentalStorytelling))]
[RequireComponent(typeof(CapsuleCollider))]
public class Player_Manager : BaseBehavior
{
    /// <summary>
    /// Assigned by the first Awake. Later copies destroy their own GameObject in CreateInstance.
    /// </summary>
    public static Player_Manager Instance;

    //Settings
    public SharedInstance<Player_Settings_Movement> DefaultMovementSettings;
    public SharedInstance<Player_Settings_Jump> DefaultJumpSettings;
    public SharedInstance<Player_Settings_Advanced> DefaultAdvancedSettings;
    public SharedInstance<Player_Settings_Look> DefaultLookSettings;
    public SharedInstance<Player_Settings_StandardFunctionality> DefaultStandardFunctionalitySettings;

    public GameObject MenuManagerToSpawn;
    public Loading_RootManager LoadingRootManager; //With this added, the player can individually load certain scenes and test their code easier.

    //Primary access to player common variables and methods
    [HideInInspector]
    public Player_State_Base CurrentState { get; private set; }
    [HideInInspector]
    public Player_Common Common { get; private set; }
    //List of all the player states in the player
    List<Player_State_Base> _allStates = new List<Player_State_Base>();
    //The previous player state and passed object
    Player_State_Base _previousState;
    /// <summary>
    /// Stored with the previous state so SetStateToPrevious can replay the same argument.
    /// </summary>
    System.Object _previousPassedObject;
    System.Object _currentPassedObject;

    public Transform HandPosition;

    GameObject _menuManager;

    /// <summary>
    /// Overwritten each Update with the current state's element list.
    /// </summary>
    public List<Player_StateElement> ActiveStateElements = new List<Player_StateElement>();

    #region STATE ENGINE

    /// <summary>
    /// Silently ignores types that do not derive from Player_State_Base. A missing state is logged
    /// by GetComponentFromType and the current state stays active. Asking for the state that is
    /// already current still runs its ExitState and EnterState, and makes it its own previous
    /// state.
    /// </summary>
    public void SetState(Type type, System.Object passedObject = null)
    {
        if (!type.IsSubclassOf(typeof(Player_State_Base)))
        {
            return;
        }
        if (GetComponentFromType(type) == null)
        {
            return;
        }

        Player_State_Base newState = GetComponentFromType(type);
        DisablePreviousState(newState);
        EnableCurrentState(newState, passedObject);
    }

    public void SetStateToPrevious()
    {
        if (_previousState == null)
        {
            Debug.LogError("You are trying to set the FPSRigid to its previous state even though it doesn't have one yet!");
            return;
        }
        // The state being left becomes the new previous state, so two calls in a row switch back
        // and forth.
        SetState(_previousState.GetType(), _previousPassedObject);
    }

    public Type GetPreviousStateType()
    {
        if (_previousState == null)
        {
            return null;
        }
        return _previousState.GetType();
    }

    #endregion

    #region UNITY FRAMEWORK

    protected override void Awake()
    {
        base.Awake();
        // Destroy is deferred, so a duplicate keeps running this method. The check below stops it
        // from touching shared setup.
        CreateInstance();

        if (Instance != this)
        {
            return;
        }
        // Children are activated before SetupCommonClasses, because its GetComponentInChildren and
        // FindObjectOfType lookups skip inactive objects. SnapPlayerToGround comes last because it
        // needs Common.
        InitializeExternalReferences();
        InitializeInternalReferences();
        SetPlayerToDontDestroyOnLoad();
        SnapPlayerToGround();
    }

    void Start()
    {
        StaticHelperClass.SetDontDestroyOnLoad(gameObject);
        Killzone.FindLowestKillzoneYPosition();
        // LateStart yields one frame, so OnLateStart runs after every object's Start has had a
        // chance to run.
        StartCoroutine(LateStart());
    }

    void InitializeExternalReferences()
    {
        if (Instance != this)
        {
            return;
        }
        EnableAllObjectsInPlayer();
        CreateMenuManager();
    }

    void InitializeInternalReferences()
    {
        if (Instance != this)
        {
            return;
        }

        SetupCommonClasses();
        //Collect all of the states, test the state machine, and disable all other states in preparation
        GetAllStates();
        SetupAllStates();
        DisableAllStates();
        SetState(typeof(Player_State_Standard));
    }

    void CreateMenuManager()
    {
        if (_menuManager == null)
        {
            // Spawns the menu manager only once per Player_Manager.
            _menuManager = Instantiate(MenuManagerToSpawn);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // CurrentState is set during Awake, so it is available by the first Update.
        ActiveStateElements = CurrentState.CurrentStateElements;
        StereoFix.LookFix.Tick(Common.PlayerCameraTransform, Common.PlayerBodyTransform);
        StereoFix.Hands.Tick(Common.PlayerCameraTransform, Common.PlayerBodyTransform);
        StereoFix.HeightFix.Tick(Common.PlayerCameraTransform);
        StereoFix.AaFix.Tick(Common.PlayerCameraTransform);
    }

    void OnDestroy()
    {
        if (_allStates.Count > 0)
        {
            _allStates[0].Dispose();
        }
    }

    #endregion

    void CreateInstance()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
    }

    public void SetPlayerToDontDestroyOnLoad()
    {
        StaticHelperClass.SetDontDestroyOnLoad(this.gameObject);
        // Awake already entered Standard, so this call exits and re-enters it, leaving Standard as
        // its own previous state.
        SetState(typeof(Player_State_Standard));
    }

    void DisablePreviousState(Player_State_Base newState)
    {
        if (CurrentState == null)
        {
            return;
        }
        _previousState = this.CurrentState;
        _previousPassedObject = this._currentPassedObject;
        // The leaving state is told which state comes next before it is disabled.
        CurrentState.ExitState(newState);
        CurrentState.enabled = false;
    }

    void EnableCurrentState(Player_State_Base newState, System.Object actionObject = null)
    {
        _currentPassedObject = actionObject;
        CurrentState = newState;
        // Enabled before EnterState, so the entered state runs as an active component. It receives
        // the state just left, or null the first time.
        CurrentState.enabled = true;
        CurrentState.EnterState(_previousState, actionObject);
    }

    /// <summary>
    /// Exact type match only. A type derived from a registered state is not found.
    /// </summary>
    Player_State_Base GetComponentFromType(Type type)
    {
        for (int i = 0; i < _allStates.Count; i++)
        {
            if (_allStates[i].GetType() == type)
            {
                return _allStates[i];
            }
        }
        Debug.LogError("MISSING state on Player: " + type.Name);
        return null;
    }

    void EnableAllObjectsInPlayer()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The camera is found first because most post-process and effect lookups hang off it. Its
    /// local position is captured here as the default that ResetAllPlayerSettings restores later.
    /// The animator comes from the camera's parent. The Graphy and performance-logger lookups
    /// include inactive children.
    /// </summary>
    void SetupCommonClasses()
    {
        Common = new Player_Common();
        Common.PlayerBodyTransform = GetComponent<Transform>();
        Common.PlayerGameObject = gameObject;
        Common.PlayerRigidbody = GetComponent<Rigidbody>();
        Common.PlayerCollider = GetComponent<CapsuleCollider>();
        Common.PlayerCameraTransform = GetMainCameraTransform();
        Common.CameraDefaultLocalPosition = Common.PlayerCameraTransform.localPosition;
        Common.PlayerCamera = Common.PlayerCameraTransform.GetComponent<Camera>();
        Common.HxVolumetricCamera = Common.PlayerCamera.GetComponent<HxVolumetricCamera>();
        Common.SSR = Common.PlayerCamera.GetComponent<SSR>();
        Common.ToonEdgeDetection = Common.PlayerCamera.GetComponent<ToonEdgeDetection>();
        Common.ShadowDeathEffect = Common.PlayerCamera.GetComponent<ShadowDeathEffect>();
        Common.Decalicious = Common.PlayerCamera.GetComponent<ThreeEyedGames.DecaliciousRenderer>();
        Common.CameraRootAnimator = Common.PlayerCameraTransform.parent.GetComponent<Animator>();
        Common.PlayerInput = FindObjectOfType<InputAccessor>().GetPlayerInput();
        Common.PlayerShadowFinder = GetComponentInChildren<ShadowFinder>();
        Common.MenuManager = FindObjectOfType<MenuManager>();
        Common.PlayerTriggerManager = FindObjectOfType<PlayerTriggerManager>();
        Common.SavablePlayer = GetComponent<Savable_Player>();
        Common.MusicManager = FindObjectOfType<MusicManager>();
        Common.CharacterAudio = FindObjectOfType<CharacterAudio>();
        Common.AudioLogManager = FindObjectOfType<AudioLogManager>();
        Common.VibrationManager = FindObjectOfType<VibrationManager>();
        Common.PostProcessLayer = Common.PlayerCamera.GetComponent<PostProcessLayer>();
        Common.DefaultCameraPostProcessVolume = Common.PlayerCamera.GetComponent<PostProcessVolume>();
        Common.TemporalReprojection = Common.PlayerCamera.GetComponent<TemporalReprojection>();
        Common.AdaptiveSharpness = Common.PlayerCamera.GetComponent<AdaptiveSharpness>();
        Common.GammaCorrection = Common.PlayerCamera.GetComponent<ContrastBrightnessGammaCorrection>();
        Common.GraphyManager = Common.PlayerBodyTransform.GetComponentInChildren<Tayx.Graphy.GraphyManager>(true);
        Common.PerformanceLogger = Common.PlayerBodyTransform.GetComponentInChildren<PerformanceLogger>(true);
        Common.GlowController = Common.PlayerCamera.GetComponent<GlowController>();

        Common.LoadingRootManager = this.LoadingRootManager;

        Common.SteamManager = FindObjectOfType<SteamManager>();
        Common.AchievementManager = FindObjectOfType<SteamAchievementManager>();
        Common.PlayerFadeInManager = FindObjectOfType<PlayerFadeInManager>();

        Common.CameraVolumeManager = FindObjectOfType<CameraVolumeManager>();
    }

    /// <summary>
    /// Falls back to a scene search when no manager was assigned, and keeps Common pointing at the
    /// same one. LoadingSetup runs whether enabling or disabling.
    /// </summary>
    public void ToggleLoadingManager(bool enable)
    {
        if (LoadingRootManager == null)
        {
            LoadingRootManager = FindObjectOfType<Loading_RootManager>();
        }
        Common.LoadingRootManager = LoadingRootManager;
        LoadingRootManager.enabled = enable;
        LoadingRootManager.LoadingSetup();
    }

    /// <summary>
    /// If several child cameras carry the MainCamera tag, the last one in the search order wins. If
    /// none do, the error is logged and null is returned.
    /// </summary>
    Transform GetMainCameraTransform()
    {
        Transform mainCameraTran = null;

        Camera[] cameras = GetComponentsInChildren<Camera>();
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].gameObject.CompareTag("MainCamera"))
            {
                mainCameraTran = cameras[i].transform;
            }
        }

        if (mainCameraTran == null)
        {
            Debug.LogError("MISSING camera with the MainCamera tag childed to the player!");
        }
        return mainCameraTran;
    }

    void GetAllStates()
    {
        // Captures every state component in GetComponents order. Only states present during Awake
        // are known to the state machine.
        Player_State_Base[] stateComponents = GetComponents<Player_State_Base>();

        foreach (Player_State_Base state in stateComponents)
        {
            _allStates.Add(state);
        }
    }

    void SetupAllStates()
    {
        for (int i = 0; i < _allStates.Count; i++)
        {
            // Every state receives the same Common instance and the same default settings
            // instances.
            _allStates[i].SetupState(Common, DefaultMovementSettings.Instance, DefaultJumpSettings.Instance, DefaultAdvancedSettings.Instance, DefaultLookSettings.Instance, DefaultStandardFunctionalitySettings.Instance);
        }
    }

    void DisableAllStates()
    {
        for (int i = 0; i < _allStates.Count; i++)
        {
            if (_allStates[i] != CurrentState)
            {
                _allStates[i].enabled = false;
            }
        }
    }

    public void SnapPlayerToGround()
    {
        // Resetting the airborne timer first keeps the next ground check from playing the Land
        // animation after the snap.
        Instance.Common.ResetTimeSinceLastGroundedToPreventCameraBumpOnReload();
        Instance.Common.PlayerBodyTransform.position = StaticHelperClass.MakeObjectStandOnGround(Instance.Common.PlayerBodyTransform, Instance.Common.PlayerCollider.height, Vector3.down);
    }

    public bool CurrentlySinkingOrRespawning
    {
        get
        {
            // Player_Common reads this to pause GroundedTime during respawn or shadow sinking.
            return CurrentState is Player_State_Respawn || CurrentState is Player_State_ShadowSinking;
        }
    }

    public delegate void LateStartDelegate();
    /// <summary>
    /// A public static delegate, so assigning it with = replaces other subscribers.
    /// </summary>
    public static LateStartDelegate OnLateStart;
    IEnumerator LateStart()
    {
        yield return null;

        if (OnLateStart != null)
        {
            OnLateStart();
        }
    }
}
