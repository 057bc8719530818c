/*
 * On each frame, looks for a TriggerInteract in the player's forward view. It sends hover enter
 * while a target is seen, and hover exit when the view leaves it or moves to another one. When the
 * target can trigger, it shows the interaction prompt and, on the interact press, calls Trigger
 * and raises the static OnTriggerInteract event.
 */
using UnityEngine;

public class Player_Behavior_TriggerInteract : Player_Behavior_Base {
	#region Events
	public delegate void TriggerInteractDelegate ();
	public static event TriggerInteractDelegate OnTriggerInteract;
	#endregion

	#region Components
	private Component _currentTriggerInteractComp;
	private Transform _currentHitTransform;
	private TriggerInteract _currentTriggerInteract;
	#endregion

	#region MasterClass Methods
	public Player_Behavior_TriggerInteract (Player_Common common = null) : base (common) {
	}

	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}

	protected override void OnUpdate () {
		if (_playerCommon.TryGetComponentInForwardView (typeof (TriggerInteract), ref _currentTriggerInteractComp, ref _currentHitTransform)) {
			// This is a reference comparison; the previous target gets hover exit before the new
			// one is stored.
			if (_currentTriggerInteract != null && _currentTriggerInteract != _currentTriggerInteractComp) {
				_currentTriggerInteract.HoverExitTrigger ();
			}
			_currentTriggerInteract = _currentTriggerInteractComp as TriggerInteract;
			// Called on every frame the target stays in view, not only the first.
			_currentTriggerInteract.HoverEnterTrigger ();
			// A target that can't trigger still gets hover calls but shows no prompt and ignores
			// input.
			if (_currentTriggerInteract.CanTrigger == false) {
				return;
			}
			if (GameplayGUIManager.Instance != null) {
				GameplayGUIManager.Instance.DisplayInteractionGUI ();
			}
			if (_playerInput.GetInteractDown ()) {
				_currentTriggerInteract.Trigger ();
				if (OnTriggerInteract != null) {
					OnTriggerInteract ();
				}
			}
		} else {
			if (_currentTriggerInteract != null) {
				_currentTriggerInteract.HoverExitTrigger ();
				_currentTriggerInteract = null;
			}
		}
	}
	#endregion
}
