/*
 * Replaces the shared external speed multiplier with NewSpeedModifier while active, and saves the
 * earlier value so it can be put back on exit.
 */
using UnityEngine;

public class Player_Behavior_ModifySpeed : Player_Behavior_Base {
	#region Speed modifiers
	private float _oldSpeedModifier;
	public float NewSpeedModifier = 1f;
	#endregion

	#region MasterClass Methods
	public Player_Behavior_ModifySpeed (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}
	protected override void OnEnter () {
		// If other code changes the multiplier in the meantime, exit still restores this saved
		// value.
		_oldSpeedModifier = _playerCommon.ExternalSpeedMultiplier;
		_playerCommon.ExternalSpeedMultiplier = NewSpeedModifier;
	}
	protected override void OnExit () {
		_playerCommon.ExternalSpeedMultiplier = _oldSpeedModifier;
	}
	#endregion
}
