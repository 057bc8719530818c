/*
 * Player behavior that only reports the Null state element type and adds no enter, update or exit
 * logic of its own.
 */
using UnityEngine;

public class Player_Behavior_Null : Player_Behavior_Base {

	// Utility Methods
	public Player_Behavior_Null (Player_Common common = null) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Null;
	}
}
