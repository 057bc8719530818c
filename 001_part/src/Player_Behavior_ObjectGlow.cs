/*
 * Enables the player's glow controller while active and disables it on exit. It subscribes to
 * trailer mode changes so the glow is switched off whenever trailer mode turns on.
 */
using UnityEngine;

public class Player_Behavior_ObjectGlow : Player_Behavior_Base {

	public Player_Behavior_ObjectGlow (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}

	protected override void OnEnter () {
		BuildManager.OnTrailerModeChanged += DisableGlowInTrailerMode;
		_playerCommon.GlowController.enabled = true;
		// Checks the current mode right away, because the event covers only later changes.
		DisableGlowInTrailerMode (BuildManager.TrailerMode);
	}

	protected override void OnExit () {
		BuildManager.OnTrailerModeChanged -= DisableGlowInTrailerMode;
		_playerCommon.GlowController.enabled = false;
	}

	private void DisableGlowInTrailerMode (bool trailerMode) {
		// Leaving trailer mode does not turn the glow back on here.
		if (trailerMode == true) {
			_playerCommon.GlowController.enabled = false;
		}
	}
}
