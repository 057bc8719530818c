/// <summary>
/// Falling state with only the sleep, look and gravity behaviors, and no transitions beyond the
/// base kill check.
/// </summary>
public class Player_State_Falling : Player_State_Base
{
	protected override void SetupPlayerBehaviors()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ApplySleep));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardLook));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardGravity));
	}
}
