/*
 * Decides on each frame whether to play a footstep. A step plays only while the player is grounded
 * and moving at least 2 units per second horizontally, and the gap between steps shrinks as speed
 * rises.
 */
using UnityEngine;

public class Player_Behavior_FootStepSound : Player_Behavior_Base {
	#region Timer
	private float _footstepSoundTimer;
	private readonly float FOOT_STEP_COOLDOWN = .36f;
	#endregion

	private bool _velocityWasZero = true;

	#region Master Class Methods
	public Player_Behavior_FootStepSound (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Sound;
	}
	#endregion

	#region Update Methods
	protected override void OnUpdate () {
		if (ReadyToPlayFootStepSound () == true) {
			PlayFootStepSound ();
		}
	}
	#endregion

	#region Sounds
	private bool ReadyToPlayFootStepSound () {
		Vector3 projectedVelocity = Vector3.ProjectOnPlane (_playerRigidbody.velocity, Vector3.up);
		if (projectedVelocity.magnitude < 2f || _playerCommon.IsGrounded == false) {
			// Only an exactly zero horizontal speed marks a stop, so the first step after standing
			// still plays at once.
			if (projectedVelocity.magnitude == 0) {
				_velocityWasZero = true;
			}
			return false;
		}
		// Uses the full velocity, vertical part included. At speed 8 the multiplier is 1 and steps
		// come 0.36 s apart; at speed 16 it is 1.5, giving 0.24 s.
		float multiplier = _playerRigidbody.velocity.magnitude / 8f / 2f + .5f;
		_footstepSoundTimer += _playerCommon.DeltaTime;
		if (_footstepSoundTimer > FOOT_STEP_COOLDOWN / multiplier || _velocityWasZero == true) {
			_footstepSoundTimer = 0;
			_velocityWasZero = false;
			return true;
		}
		return false;
	}
	private void PlayFootStepSound () {
		_playerCharacterAudio.MyAudioClass.FootStep ();
	}
	#endregion
}
