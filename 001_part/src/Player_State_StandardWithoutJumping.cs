/// <summary>
/// Standard behaviors without jumping, and no transitions beyond the base kill check.
/// </summary>
public class Player_State_StandardWithoutJumping : Player_State_Standard
{
	protected override void SetupPlayerBehaviors()
	{
		base.SetupPlayerBehaviors();
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_StandardJump));
	}

	protected override void SetupPlayerTransitions()
	{
	}
}
