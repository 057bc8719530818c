/*
 * Handles jumping. A press read in Update jumps at once if allowed; otherwise it is buffered and
 * retried each physics step for up to PrematureJumpThreshold seconds. A jump needs HasJumped
 * false, the time since grounded within AirborneJumpThreshold, and no shadow reported. Jump
 * replaces the vertical velocity with an upward velocity change plus any platform velocity, then
 * raises OnPlayerJump.
 */
using UnityEngine;

public class Player_Behavior_StandardJump : Player_Behavior_Base {

    public delegate void PlayerJump();
    public delegate void PlayerLand(float impact);

    public static event PlayerJump OnPlayerJump;

    #region PRIVATE VARIABLES
    // Jump variables
    private float _tryToJumpTimer = 0.0f;
    /// <summary>
    /// This is static, so one value is shared by every instance and read by other classes such as
    /// the pickup transition; while it is true, further jumps are blocked.
    /// </summary>
    public static bool HasJumped = false;
    private bool _jumpTriggered = false;
    private float _timeGrounded = 0.0f;
    #endregion

    #region STATIC VARIABLES
    public static bool ShouldApplyFallDownGravityMultiplier = false;
    #endregion

    #region OVERRIDE METHODS
    public Player_Behavior_StandardJump(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Jump;
    }

    protected override void OnEnter(object passedObject) {
        base.OnEnter(passedObject);

        _jumpTriggered = false;
        HasJumped = false;
        ShouldApplyFallDownGravityMultiplier = false;
    }

    protected override void OnExit() {
        HasJumped = false;
    }

    protected override void OnUpdate() {
        if (_playerCommon.IsGrounded) {
            _timeGrounded += _playerCommon.DeltaTime;
        }

        if (_playerInput.GetJumpDown()) {
            JumpButtonPressed();
        }

        // The 0.3 s wait after Jump zeroes TimeSinceLastJump keeps the flag from clearing while
        // the player is still grounded right after takeoff.
        if (_playerCommon.TimeSinceLastJump > 0.3f && _playerCommon.IsGrounded) {
            HasJumped = false;
        }
    }


    protected override void OnFixedUpdate() {
        if (!_jumpTriggered) return;

        // Once the buffer time runs out, the pending press is dropped but _jumpTriggered stays
        // set. The next press restarts the timer through SetupPrematureJump.
        if (PlayerJumpedTooPrematurely()) return;

        if (CanJump) {
            Jump();
        }
    }

    private bool CanJump => !HasJumped && CanAirborneJump() && !IsInShadow();
    #endregion

    #region PROTECTED METHODS
    protected bool CanAirborneJump() {
        // This is a grace window: a jump is still allowed up to AirborneJumpThreshold seconds
        // after leaving the ground.
        return _playerCommon.TimeSinceLastGrounded <= _playerJumpSettings.AirborneJumpThreshold;
    }

    protected bool IsInShadow() {
        return _playerShadowFinder.IsPlayerInShadow(true);
    }

    protected virtual void JumpButtonPressed() {
        TriggerJump();
    }

    protected virtual void TriggerJump() {
        if (CanJump) {
            Jump();
        }
        else {
            SetupPrematureJump();
        }
    }

    protected virtual void SetupPrematureJump() {
        _jumpTriggered = true;
        _tryToJumpTimer = 0;
        _timeGrounded = 0;
    }

    protected virtual bool PlayerJumpedTooPrematurely() {
        _tryToJumpTimer += _playerCommon.FixedDeltaTime;

        return _tryToJumpTimer >= _playerJumpSettings.PrematureJumpThreshold;
    }

    protected virtual void Jump() {
        _playerCommon.TimeSinceLastJump = 0;
        HasJumped = true;
        _jumpTriggered = false;
        ShouldApplyFallDownGravityMultiplier = true;

        // Removes the velocity component along gravity so a fall in progress does not eat into the
        // jump, while horizontal speed is kept.
        _playerRigidbody.velocity = Vector3.ProjectOnPlane(_playerRigidbody.velocity, -_playerCommon.GravityDirection);
        Vector3 movingObjectVelocity = _playerCommon.IsGroundedOnMovingPlatform
            ? _playerCommon.MovingObjectPlayerIsGroundedTo.CurrentVelocity
            : Vector3.zero;

        _playerRigidbody.AddForce(CalculateJumpForce() * _playerBodyTransform.up + movingObjectVelocity, ForceMode.VelocityChange);
        
        OnPlayerJump?.Invoke();
    }

    protected virtual float CalculateJumpForce() {
        var gravityForce = _playerAdvancedSettings.UseCustomGravityForce
            ? _playerAdvancedSettings.CustomGravityForce
            : -Physics.gravity.y;

        // This is the launch speed that reaches JumpHeight under constant gravity, v = sqrt(2gh).
        // For example, height 2 and gravity 9.81 give sqrt(39.24) ≈ 6.26, applied as an instant
        // velocity change.
        return Mathf.Sqrt(_playerJumpSettings.JumpHeight * 2 * gravityForce);
    }
    #endregion
}
