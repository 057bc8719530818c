/*
 * Thin wrapper that lets other code set floats and fire triggers on the player's animator.
 */
using UnityEngine;

public class Player_Behavior_TriggerAnimation : Player_Behavior_Base {
	#region Master Class Methods
	public Player_Behavior_TriggerAnimation (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Animation;
	}
	#endregion
	
	#region Animation Methods
	public void SetFloat (string floatName, float newValue) {
		_playerAnimator.SetFloat (floatName, newValue);
	}
	/// <summary>
	/// Root motion and speed are set before the trigger so the started animation uses them.
	/// </summary>
	public void StartAnimation (string triggerName, float speed = 1, bool applyRootMotion = false) {
		_playerAnimator.applyRootMotion = applyRootMotion;
		_playerAnimator.speed = speed;
		_playerAnimator.SetTrigger (triggerName);
	}
	public void OnAnimationDone () {
		// Turns root motion back on whatever StartAnimation set.
		_playerAnimator.applyRootMotion = true;
	}
	#endregion
}
