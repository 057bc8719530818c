/// <summary>
/// Standard state with jumping and sleep removed and the forceless and no-clip behaviors added. Its
/// only added transition is the one that stops no-clip.
/// </summary>
public class Player_State_NoClip : Player_State_Standard
{
	protected override void SetupPlayerBehaviors()
	{
		base.SetupPlayerBehaviors();
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_StandardJump));
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_ApplySleep));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Forceless));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_NoClip));
	}

	protected override void SetupPlayerTransitions()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_StopNoClip));
	}
}
