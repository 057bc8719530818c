/// <summary>
/// Shared base for player behaviors, which only passes the shared player data on to the state
/// element.
/// </summary>
public abstract class Player_Behavior_Base : Player_StateElement
{
	protected Player_Behavior_Base(Player_Common common)
		: base(common)
	{
	}

	protected Player_Behavior_Base()
	{
	}
}
