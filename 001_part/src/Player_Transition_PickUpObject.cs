/*
 * Lets the player pick up a PortableObject in view. Each LateUpdate, after a 0.1 s cooldown, it
 * looks for one in the forward view, refuses it under the dangerous-light rule, shows the
 * interaction prompt, and fires on an interact press. Activation checks again that the object is
 * enabled, the player is grounded and HasJumped is false. It then parents the object to the body
 * at its carry offset and enters the carrying state with the object passed along.
 */
using UnityEngine;

public class Player_Transition_PickUpObject : Player_Transition_Base {
    #region STATIC VARIABLES
    public delegate void PortablePickup();
    public static event PortablePickup OnPortablePickup;
    public static event PortablePickup OnPortablePutDown;
    #endregion

    #region PRIVATE VARIABLES
    private Transform _currentHitTransform;
    private Component _currentPortableObjectComp;
    /// <summary>
    /// This starts at zero, so pickup is also blocked for the first 0.1 s. It is reset only after a
    /// successful pickup.
    /// </summary>
    private float _pickupCooldownTimer;
    private const float PICKUP_COOLDOWN_TIME = 0.1f;
    #endregion

    #region OVERRIDE METHODS
    public Player_Transition_PickUpObject(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Carry;
    }

    protected override void OnLateUpdate() {
        if (TransitionConditionsMet()) {
            ActivateTransition();
        }
    }

    protected override bool TransitionConditionsMet() {
        if (_pickupCooldownTimer < PICKUP_COOLDOWN_TIME) {
            _pickupCooldownTimer += Time.deltaTime;
            return false;
        }

        if (_playerCommon.TryGetComponentInForwardView(typeof(PortableObject), ref _currentPortableObjectComp, ref _currentHitTransform)) {
            if (IsGoingToPickUpDangerousLightBeam()) return false;

            if (GameplayGUIManager.Instance != null) {
                GameplayGUIManager.Instance.DisplayInteractionGUI();
            }

            return _playerInput.GetInteractDown();
        }
        return false;
    }

    protected override void ActivateTransition() {
        var portableObject = _currentPortableObjectComp as PortableObject;

        // A failed check here returns without resetting the cooldown, so the next press can try
        // again right away.
        if (portableObject == null || !(portableObject.enabled) || !_playerCommon.IsGrounded || Player_Behavior_StandardJump.HasJumped) {
            return;
        }

        PickupObject(portableObject);
        _playerManager.SetState(typeof(Player_State_CarryingObject), portableObject);
        _pickupCooldownTimer = 0;
    }

    #endregion

    private bool IsGoingToPickUpDangerousLightBeam() {
        // This rule applies only while the player stands solely in dynamic light. An object with
        // beam danger above 0.3 is then refused if it is farther from the body than its carry
        // offset length.
        if (!Player_Manager.Instance.Common.PlayerShadowFinder.CurrentlyStandingOnlyInDynamicLight) return false;

        var portableObject = _currentPortableObjectComp as PortableObject;
        if (portableObject == null) return false;

        if (portableObject.HighestBeamDangerValue > 0.3f) {
            return StaticHelperClass.CalculateDistance(_playerBodyTransform.position, portableObject.transform.position) > portableObject.CarryOffsetMagnitude;
        }

        return false;
    }

    private void PickupObject(PortableObject portableObject) {
        PlaceCarriedObjectUnderCamera(portableObject);
        portableObject.PickUp();

        OnPortablePickup?.Invoke();
    }
    private void PlaceCarriedObjectUnderCamera(PortableObject portableObject) {
        var t = portableObject.transform;
        var obj = portableObject.gameObject;

        // Parenting to the body makes the object follow the player, and the object's layer is
        // switched to the camera's layer.
        t.parent = _playerBodyTransform;
        t.localPosition = portableObject.CarryOffset;
        t.rotation = _playerBodyTransform.rotation;
        obj.layer = _playerCameraTransform.gameObject.layer;
    }
}
