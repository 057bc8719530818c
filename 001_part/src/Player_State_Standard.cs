/*
 * Default player state whose behaviors and transitions depend on a standard-functionality settings
 * object. That object is the inspector override when flagged, otherwise the default passed to
 * SetupState. ChooseSettings runs before the Setup hooks, so both add methods read the final
 * choice. Subclasses call the base behavior setup and then remove the elements they do not want.
 */
using FullInspector;

public class Player_State_Standard : Player_State_Base
{
	public bool OverrideStandardFunctionalitySettings;

	[InspectorShowIf("OverrideStandardFunctionalitySettings")]
	public SharedInstance<Player_Settings_StandardFunctionality> OverriddenStandardFunctionalitySettings;

	private Player_Settings_StandardFunctionality _currentStandFuncSettings = new Player_Settings_StandardFunctionality();

	protected override void ChooseSettings()
	{
		base.ChooseSettings();

		if (OverrideStandardFunctionalitySettings)
		{
			_currentStandFuncSettings = OverriddenStandardFunctionalitySettings.Instance;
		}
		else
		{
			_currentStandFuncSettings = _defaultStandFuncSettings;
		}
	}

	protected override void SetupPlayerBehaviors()
	{
		AddBehaviorsBasedOnSettings();
	}

	protected override void SetupPlayerTransitions()
	{
		AddTransitionsBasedOnSettings();
		// The reload and no-clip transitions are added only here, so a subclass that overrides
		// SetupPlayerTransitions without calling the base loses them.
		AddDefaultBehaviours();
	}

	protected virtual void AddDefaultBehaviours()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_ReloadCheckpoint));
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_ReloadLevel));
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_StartNoClip));
	}

	protected virtual void AddBehaviorsBasedOnSettings()
	{
		if (_currentStandFuncSettings.UseMovement)
		{
			// The movement element's type comes from the instance stored in the settings, so
			// whichever movement behavior type is set there gets added.
			_stateUtilities.AddStateElementOfType(_currentStandFuncSettings.MoveToUse.GetType());
		}

		if (_currentStandFuncSettings.UseStandardJump)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardJump));
		}

		if (_currentStandFuncSettings.UseStandardLook)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardLook));
		}

		if (_currentStandFuncSettings.UseStandardGravity)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_StandardGravity));
		}

		if (_currentStandFuncSettings.UseFootStepSounds)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_FootStepSound));
		}

		if (_currentStandFuncSettings.UseRigidbodySleep)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ApplySleep));
		}

		if (_currentStandFuncSettings.UseStandardSprint)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_SlowWalkOnInput));
		}

		if (_currentStandFuncSettings.CheckForDistantGlowObjects)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ObjectGlow));
		}

		if (_currentStandFuncSettings.CheckForTriggerInteract)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_TriggerInteract));
		}

		if (_currentStandFuncSettings.CheckForLinearMechanics)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_LinearMechanics));
		}
	}

	protected virtual void AddTransitionsBasedOnSettings()
	{
		if (_currentStandFuncSettings.CheckForAirborne)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Transition_GroundToAir));
		}

		if (_currentStandFuncSettings.CheckForPickUpObject)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Transition_PickUpObject));
		}

		if (_currentStandFuncSettings.CheckForShadowSinking)
		{
			_stateUtilities.AddStateElementOfType(typeof(Player_Transition_StartShadowSinking));
		}
	}
}
