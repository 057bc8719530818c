/*
 * State that only allows looking: the standard look behavior plus forceless, with no transitions
 * beyond the base kill check.
 */
using FullInspector;

public class Player_State_StopAndLook : Player_State_Base
{
	public bool OverrideStandardFunctionalitySettings;

	[InspectorShowIf("OverrideStandardFunctionalitySettings")]
	public SharedInstance<Player_Settings_StandardFunctionality> OverriddenStandardFunctionalitySettings;

	private Player_Settings_StandardFunctionality _currentStandFuncSettings = new Player_Settings_StandardFunctionality();

	protected override void SetupPlayerBehaviors()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardLook));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Forceless));
	}
}
