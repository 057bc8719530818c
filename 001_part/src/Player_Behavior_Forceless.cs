/*
 * While active, makes the player's rigidbody kinematic and zeroes its velocity so forces stop
 * moving it; exiting only clears the kinematic flag.
 */
using UnityEngine;

public class Player_Behavior_Forceless : Player_Behavior_Base {
	#region Master Class Methods
	public Player_Behavior_Forceless (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Disable;
	}
	protected override void OnEnter () {
		_playerRigidbody.isKinematic = true;
		_playerRigidbody.velocity = Vector3.zero;
	}
	protected override void OnExit () {
		_playerRigidbody.isKinematic = false;
	}
	#endregion

}
