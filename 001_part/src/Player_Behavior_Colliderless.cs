/*
 * Turns off the player's collider while this movement element is active and turns it back on when
 * the element exits.
 */
using UnityEngine;

public class Player_Behavior_Colliderless : Player_Behavior_Base {
	#region Master Class Methods
	public Player_Behavior_Colliderless (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Move;
	}
	protected override void OnEnter () {
		_playerCollider.enabled = false;
	}
	protected override void OnExit () {
		_playerCollider.enabled = true;
	}
	#endregion
}
