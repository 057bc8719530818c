/*
 * Movement element that starts the shadow death effect and carries over the velocity from the last
 * late update. On every physics step it then pushes against the player's motion with a drag force.
 * Drag is computed separately for the parts of velocity across and along the body's up axis, each
 * from the movement settings. Exit resets external gravity modifiers.
 */
using UnityEngine;

public class Player_Behavior_ShadowSinking : Player_Behavior_Base {
	#region Settings
	// Gravity Settings
	public float MovingMultiplier = 1;
	public float NotMovingMultiplier = .1f;
	private float GravityMultiplier;
	// Speed Multiplier
	private float SpeedMultiplier;
	private float DragCounter;
	#endregion

	#region Master Class Methods
	public Player_Behavior_ShadowSinking (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Move;
	}
	protected override void OnEnter () {
		if (_playerCommon.ShadowDeathEffect != null) {
			_playerCommon.ShadowDeathEffect.StartEffect ();
		}
		// Restarting the counter makes time-scaled drag start weak on each entry.
		DragCounter = 0;
		_playerRigidbody.velocity = _playerCommon.LateUpdateVelocity;
	}
	protected override void OnUpdate () {
	}
	protected override void OnFixedUpdate () {
		ApplyDrag ();
	}
	protected override void OnExit () {
		_playerCommon.ResetExternalGravityModifiers ();
	}
	#endregion

	#region Drag
	private void ApplyDrag () {
		// Time.deltaTime inside a fixed update returns the fixed step, so the counter tracks
		// seconds spent in this state.
		DragCounter += Time.deltaTime;
		Vector3 velocity = _playerCommon.PlayerRigidbody.velocity;
		float horizontalDragMultiplier = _playerMovementSettings.horizontalDragMultiplier;
		float horizontalDragConstant = _playerMovementSettings.horizontalDragConstant;
		bool horizontalTimer = _playerMovementSettings.horizontalUseTimer;
		float verticalDragMultiplier = _playerMovementSettings.verticalDragMultiplier;
		float verticalDragConstant = _playerMovementSettings.verticalDragConstant;
		bool verticalTimer = _playerMovementSettings.verticalUseTimer;
		// Horizontal
		// Quadratic function for power fall-off starting at 0 and forever going up
		Vector3 horizontalVelocity = Vector3.ProjectOnPlane (velocity, _playerCommon.PlayerBodyTransform.up);
		float horizontalDragMod = horizontalDragMultiplier * (horizontalTimer ? DragCounter : 1);
		// Drag grows with speed squared: speed 2, multiplier 0.5, timer off and constant 0.1 give
		// 4 × 0.5 + 0.1 = 2.1 against the motion. With the timer on, the multiplier also grows
		// with time in this state.
		float drag = horizontalVelocity.sqrMagnitude * horizontalDragMod + horizontalDragConstant;
		// A near-zero vector normalizes to zero, so the constant term adds no push when that part
		// of the motion is still.
		Vector3 dragVector = -horizontalVelocity.normalized * drag;
		// Vertical
		Vector3 verticalVelocity = velocity - horizontalVelocity;
		float verticalDragMod = verticalDragMultiplier * (verticalTimer ? DragCounter : 1);
		drag = verticalVelocity.sqrMagnitude * verticalDragMod + verticalDragConstant;
		dragVector += -verticalVelocity.normalized * drag;
		// Acceleration mode ignores the rigidbody's mass.
		_playerRigidbody.AddForce (dragVector, ForceMode.Acceleration);
	}
	#endregion
}
