/*
 * Lets the player hold the interact input on an LM_Toggle_InteractKey in the forward view: the
 * toggle is activated while the input is held and deactivated on release. The last toggle pressed
 * is remembered, so it can be deactivated when the view moves to another toggle or to nothing.
 */
using UnityEngine;

public class Player_Behavior_LinearMechanics : Player_Behavior_Base {
	#region MyRegion
	public Component _currentToggleComp;
	private Transform _currentHitTransform;
	#endregion

	#region Toggle vars
	private LM_Toggle_InteractKey lastInteractedWith;
	private LM_Toggle_InteractKey toggle;
	#endregion

	#region BaseClass Methods
	public Player_Behavior_LinearMechanics (Player_Common common = null) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}

	protected override void OnUpdate () {
		if (_playerCommon.TryGetComponentInForwardView (typeof (LM_Toggle_InteractKey), ref _currentToggleComp, ref _currentHitTransform)) {
			toggle = _currentToggleComp as LM_Toggle_InteractKey;
			// An unusable toggle shows no prompt and leaves any remembered toggle untouched.
			if (toggle.CanUse == false) {
				return;
			}
			if (GameplayGUIManager.Instance != null) {
				GameplayGUIManager.Instance.DisplayInteractionGUI ();
			}
			if (lastInteractedWith != null && lastInteractedWith != toggle) {
				lastInteractedWith.Deactivate ();
				lastInteractedWith = null;
			}
			if (_playerInput.GetInteractDown ()) {
				lastInteractedWith = toggle;
			}
			// Only a toggle first pressed while in view is driven, so holding the input while
			// sweeping onto a new toggle does not activate it.
			if (toggle == lastInteractedWith) {
				if (_playerInput.GetInteract ()) {
					toggle.Activate ();
				} else {
					toggle.Deactivate ();
				}
			}
		} else {
			if (lastInteractedWith != null) {
				lastInteractedWith.Deactivate ();
				lastInteractedWith = null;
			}
		}
	}
	#endregion
}
