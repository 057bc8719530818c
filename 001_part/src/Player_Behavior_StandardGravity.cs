/*
 * Applies gravity on each physics step as an acceleration along the player's down direction, which
 * is refreshed from the body's up every step. Subclasses can override the activation flag and the
 * direction. The Gravity property chooses between a custom force and the engine's gravity
 * strength.
 */
using UnityEngine;

public class Player_Behavior_StandardGravity : Player_Behavior_Base {

	#region Gravity Settings
	private float _startGravityMultiplier = 1;
	protected virtual bool GravityActivated {
		get {
			return true;
		}
	}
	protected virtual Vector3 GravityDirection {
		get {
			return -_playerBodyTransform.up;
		}
	}
	public Vector3 Gravity {
		get {
			if (_playerAdvancedSettings.UseCustomGravityForce) {
				return _playerCommon.GravityDirection * _playerAdvancedSettings.CustomGravityForce;
			} else {
				return _playerCommon.GravityDirection * Physics.gravity.magnitude;
			}
		}
		// Setting a vector switches to custom gravity and splits it: (0, -20, 0) gives direction
		// (0, -1, 0) and force 20.
		set {
			_playerAdvancedSettings.UseCustomGravityForce = true;
			_playerCommon.GravityDirection = value.normalized;
			_playerAdvancedSettings.CustomGravityForce = value.magnitude;
		}
	}
	#endregion
	#region Master Class Methods
	public Player_Behavior_StandardGravity (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Gravity;
	}
	protected override void OnEnter () {
		SetupGravity ();
		_startGravityMultiplier = _playerCommon.ExternalGravityMultiplier;
	}
	protected override void OnFixedUpdate () {
		_playerCommon.GravityDirection = GravityDirection;
		ApplyGravityForce ();
	}
	#endregion

	#region Update Methods
	protected virtual void SetupGravity () {
		_playerCommon.GravityActivated = GravityActivated;
		_playerCommon.GravityDirection = GravityDirection;
	}
	protected virtual void ApplyGravityForce () {
		// The extra fall multiplier applies only while the jump element allows it and the body
		// moves downward in world y.
		float fallingDownGravityMultiplier = Player_Behavior_StandardJump.ShouldApplyFallDownGravityMultiplier && _playerRigidbody.velocity.y < 0 ? _playerAdvancedSettings.FallingDownGravityMultiplier : 1;
		// A grounded player with no movement input gets no gravity; being airborne or giving input
		// brings it back.
		if (!_playerCommon.IsGrounded || _playerInput.GetMovementVector ().sqrMagnitude > 0) {
			_playerCommon.AccelerateInDirection (Gravity * _playerCommon.ExternalGravityMultiplier * fallingDownGravityMultiplier);
		}
	}
	#endregion
}
