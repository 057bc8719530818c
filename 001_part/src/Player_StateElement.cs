/*
 * Abstract base for pieces of player state that receive update, collision and trigger calls
 * forwarded from outside, since it is not itself a MonoBehaviour. The constructor copies shared
 * references from a Player_Common object, finds the animator, character audio and head trigger
 * checker, then records the subclass's element type. EnterStateElement and ExitStateElement toggle
 * an active flag, but only the three update forwarders check it, so collision and trigger calls
 * reach subclasses even while the element is inactive. The settings objects start as fresh
 * defaults until UpdateCommonReferences replaces them.
 */
using UnityEngine;

public abstract class Player_StateElement
{
    /// <summary>
    /// Starts false, so no update is forwarded until EnterStateElement runs.
    /// </summary>
    protected bool _active = false;

    #region References
    protected Player_Common _playerCommon;

    protected GameObject _playerGameObject;
    protected Rigidbody _playerRigidbody;
    protected Transform _playerBodyTransform, _playerCameraTransform, _playerCameraParent;

    protected CapsuleCollider _playerCollider;
    protected Camera _playerCamera;

    protected PlayerTriggerManager PlayerTriggerManager;
    protected InputBase _playerInput;

    protected ShadowFinder _playerShadowFinder;

    protected Animator _playerAnimator;
    protected CharacterAudio _playerCharacterAudio;

    protected Player_HeadTriggerChecker _playerHeadTriggerChecker;
    #endregion

    [HideInInspector]
    public StateElementType ThisStateElementType { get; protected set; }
    protected abstract StateElementType GetStateElementType();
    #region Settings

    // Movement related
    protected Player_Settings_Movement _playerMovementSettings = new Player_Settings_Movement();


    // Jump related
    protected Player_Settings_Jump _playerJumpSettings = new Player_Settings_Jump();


    // Other
    protected Player_Settings_Advanced _playerAdvancedSettings = new Player_Settings_Advanced();

    protected Player_Settings_Look _playerLookSettings = new Player_Settings_Look();
    #endregion

    #region Setup
    /// <summary>
    /// A null common is logged and the constructor returns early, leaving every reference and
    /// ThisStateElementType unset. GetDataFromCommon must run before the lookups below, which
    /// dereference _playerCameraTransform and _playerBodyTransform. Because it is virtual, a
    /// subclass override runs after the subclass's field initializers but before its own
    /// constructor body.
    /// </summary>
    protected Player_StateElement(Player_Common common)
    {
        if (common == null)
        {
            LogMissingObject("Common");
            return;
        }
        _playerCommon = common;

        GetDataFromCommon();

        _playerAnimator = _playerCameraTransform.parent.GetComponent<Animator>();
        _playerCharacterAudio = GameObject.FindObjectOfType<CharacterAudio>();

        _playerHeadTriggerChecker = _playerBodyTransform.GetComponentInChildren <Player_HeadTriggerChecker>();

        ThisStateElementType = GetStateElementType();
    }

    /// <summary>
    /// Builds an element with no references at all; only the default settings objects exist.
    /// </summary>
    protected Player_StateElement()
    {

    }

    /// <summary>
    /// Sets the flag first, then always runs both hooks: the parameterless OnEnter, then the
    /// overload with passedObject, which is null when omitted.
    /// </summary>
    public void EnterStateElement(object passedObject = null)
    {
        _active = true;
        OnEnter();
        OnEnter(passedObject);

    }

    protected void LookForComponent()
    {

    }

    /// <summary>
    /// Replaces the default settings objects with whatever _playerCommon's properties return, so it
    /// needs the constructor that stored a non-null common.
    /// </summary>
    public void UpdateCommonReferences()
    {
        _playerMovementSettings = _playerCommon.PlayerMovementSettings;
        _playerJumpSettings = _playerCommon.PlayerJumpSettings;
        _playerAdvancedSettings = _playerCommon.PlayerAdvancedSettings;
        _playerLookSettings = _playerCommon.PlayerLookSettings;
    }

    // Virtual Methods
    #region Forwarding Methods

    #region Event Forwarding
    protected virtual void OnCollisionEnter(Collision collision) {}
    protected virtual void OnCollisionStay(Collision collision) {}
    protected virtual void OnCollisionExit(Collision collision) {}


    protected virtual void OnTriggerEnter(Collider collider) {}
    protected virtual void OnTriggerStay(Collider collider) {}
    protected virtual void OnTriggerExit(Collider collider) {}


    protected virtual void OnUpdate() {}
    protected virtual void OnFixedUpdate() {}
    protected virtual void OnLateUpdate() {}
    #endregion

    #region Transition Forwarding
    protected virtual void OnEnter() {}
    protected virtual void OnEnter(object passedObject) { }
    protected virtual void OnExit() {}
    protected virtual void OnExitSkippable() { }
    #endregion
    #endregion

    /// <summary>
    /// _playerCameraParent is taken from the camera transform rather than from common, so
    /// PlayerCameraTransform must be set on common before this runs.
    /// </summary>
    protected virtual void GetDataFromCommon()
    {
        _playerGameObject = _playerCommon.PlayerGameObject;
        _playerRigidbody = _playerCommon.PlayerRigidbody;
        _playerCollider = _playerCommon.PlayerCollider;
        _playerBodyTransform = _playerCommon.PlayerBodyTransform;
        _playerCameraTransform = _playerCommon.PlayerCameraTransform;
        _playerCameraParent = _playerCameraTransform.parent;
        _playerCamera = _playerCommon.PlayerCamera;
        PlayerTriggerManager = _playerCommon.PlayerTriggerManager;
        _playerInput = _playerCommon.PlayerInput;
        _playerShadowFinder = _playerCommon.PlayerShadowFinder;
    }
    #region Debug
    protected void LogMissingObject(string objectMissing)
    {
        // GetType gives the runtime subclass, so a subclass named Foo calling this with "Common"
        // logs "MISSING Common in Foo".
        Debug.LogError("MISSING " + objectMissing + " in " + this.GetType());
    }
    #endregion

    #endregion

    #region Event Forwarders
    public void ExitStateElement()
    {
        _active = false;
        OnExit();
    }
    /// <summary>
    /// Unlike ExitStateElement, this leaves _active unchanged, so update forwarding carries on.
    /// </summary>
    public void ExitStateElementSkippable()
    {
        OnExitSkippable();
    }
    public void Update()
    {
        if (!_active)
            return;

        OnUpdate();
    }
    public void FixedUpdate()
    {
        if (!_active)
            return;

        OnFixedUpdate();
    }
    public void LateUpdate()
    {
        if (!_active)
            return;

        OnLateUpdate();
    }


    public void CollisionEnter(Collision collision)
    {
        OnCollisionEnter(collision);
    }
    public void CollisionStay(Collision collision)
    {
        OnCollisionStay(collision);
    }
    public void CollisionExit(Collision collision)
    {
        OnCollisionExit(collision);
    }


    public void TriggerEnter(Collider collider)
    {
        OnTriggerEnter(collider);
    }
    public void TriggerStay(Collider collider)
    {
        OnTriggerStay(collider);
    }
    public void TriggerExit(Collider collider)
    {
        OnTriggerExit(collider);
    }
    #endregion
}
