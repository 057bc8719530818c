/// <summary>
/// Vaulting state with glow, forceless, sleep and the vaulting behavior, plus a stop-vaulting
/// transition. On entry with a Collision or VaultData, it subscribes the transition to the static
/// DoneVaulting event. A null or other object leaves it unsubscribed. OnExit always unsubscribes,
/// and removing a handler that was never added has no effect.
/// </summary>
public class Player_State_Vaulting : Player_State_Base
{
	private Player_Behavior_Vaulting _vaultingBehavior;
	private Player_Transition_StopVaulting _vaultingTransition;

	protected override void SetupPlayerBehaviors()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ObjectGlow));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Forceless));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ApplySleep));
		_vaultingBehavior = _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Vaulting)) as Player_Behavior_Vaulting;
	}

	protected override void SetupPlayerTransitions()
	{
	    _vaultingTransition = _stateUtilities.AddStateElementOfType(typeof(Player_Transition_StopVaulting)) as Player_Transition_StopVaulting;
	}

	protected override void OnEnter(object passedObject)
	{
		if (passedObject == null || (!_playerCommon.IsObjectOfType(passedObject, typeof(UnityEngine.Collision)) && !_playerCommon.IsObjectOfType(passedObject, typeof(Player_Behavior_Vaulting.VaultData))))
		{
			return;
		}

		Player_Behavior_Vaulting.DoneVaulting += _vaultingTransition.ActivateTransitionExternal;
	}

	protected override void OnExit()
	{
		Player_Behavior_Vaulting.DoneVaulting -= _vaultingTransition.ActivateTransitionExternal;
	}
}
