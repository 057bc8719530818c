/*
 * While active, holding the sprint input swaps the external speed multiplier for the slow walk
 * value, and releasing it puts back the value seen on entry.
 */
using UnityEngine;

public class Player_Behavior_SlowWalkOnInput : Player_Behavior_Base {
	#region Speed Multiplier
	private float _startSpeedMultiplier;
	#endregion

	#region MasterClass
	public Player_Behavior_SlowWalkOnInput (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Move;
	}
	protected override void OnEnter () {
		_startSpeedMultiplier = _playerCommon.ExternalSpeedMultiplier;
	}
	protected override void OnUpdate () {
		if (_playerInput.GetSprint ()) {
			_playerCommon.ExternalSpeedMultiplier = _playerMovementSettings.SlowWalkMultiplier;
		} else {
			_playerCommon.ExternalSpeedMultiplier = _startSpeedMultiplier;
		}
	}
	protected override void OnExit () {
		// Exit resets speed modifiers through Player_Common rather than restoring the value saved
		// on entry.
		_playerCommon.ResetExternalSpeedModifiers ();
	}
	#endregion
}
