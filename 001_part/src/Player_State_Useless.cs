/// <summary>
/// Colliderless and forceless behaviors only, with no transitions beyond the base kill check.
/// </summary>
public class Player_State_Useless : Player_State_Base
{
	protected override void SetupPlayerBehaviors()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Colliderless));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Forceless));
	}
}
