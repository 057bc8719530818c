/// <summary>
/// Respawn state holding object glow, the respawn behavior and a transition back to the standard
/// state. The static DoneRespawning event is wired to that transition on entry and unwired on exit,
/// so it triggers the transition only while this state is active.
/// </summary>
public class Player_State_Respawn : Player_State_Base
{
	private Player_Transition_RespawnToStandard _playerTransitionRespawnToStandard;
	private Player_Behavior_Respawn _playerBehaviorRespawn;

	protected override void SetupPlayerTransitions()
	{
		_playerTransitionRespawnToStandard = _stateUtilities.AddStateElementOfType(typeof(Player_Transition_RespawnToStandard)) as Player_Transition_RespawnToStandard;
	}

	protected override void SetupPlayerBehaviors()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ObjectGlow));
		_playerBehaviorRespawn = _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Respawn)) as Player_Behavior_Respawn;
	}

	protected override void OnEnter()
	{
		Player_Behavior_Respawn.DoneRespawning += _playerTransitionRespawnToStandard.ActivateTransitionExternal;
	}

	protected override void OnExit()
	{
		Player_Behavior_Respawn.DoneRespawning -= _playerTransitionRespawnToStandard.ActivateTransitionExternal;
	}
}
