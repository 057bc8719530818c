/// <summary>
/// Standard state adapted for carrying an object. It takes the settings-driven behaviors, removes
/// jumping, slow walk, trigger interaction and linear mechanics, and adds the carry behavior and a
/// speed modifier. Its transitions replace the standard ones with ground-to-air, drop,
/// shadow-sinking and object glow, so the reload and no-clip defaults are not added. The carry
/// behavior is flagged to continue into the airborne state, and the drop transition is skippable on
/// exit to it. A passed PortableObject that constrains movement sets the speed modifier to its
/// multiplier; a null or other object changes nothing.
/// </summary>
public class Player_State_CarryingObject : Player_State_Standard
{
	private Player_StateElement _carryObjectBehavior;
	private Player_StateElement _dropObject;
	private Player_Behavior_ModifySpeed _speedModifier;

	protected override void SetupPlayerBehaviors()
	{
		base.SetupPlayerBehaviors();
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_StandardJump));
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_SlowWalkOnInput));
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_TriggerInteract));
		_stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_LinearMechanics));
		_carryObjectBehavior = _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_CarryingObject));
		_speedModifier = _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ModifySpeed)) as Player_Behavior_ModifySpeed;
	}

	protected override void SetupPlayerTransitions()
	{
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_GroundToAir));
		_dropObject = _stateUtilities.AddStateElementOfType(typeof(Player_Transition_DropObject));
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_StartShadowSinking));
		_stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ObjectGlow));
	}

	protected override void SetupStateElementFlags()
	{
		_stateUtilities.FlagStateElementAsContinuous(_carryObjectBehavior, typeof(Player_State_Airborne));
		_stateUtilities.FlagStateElementAsSkippableOnExit(_dropObject, typeof(Player_State_Airborne));
	}

	protected override void OnEnter(object passedObject)
	{
		if (passedObject == null || !_playerCommon.IsObjectOfType(passedObject, typeof(PortableObject)))
		{
			return;
		}

		PortableObject portableObject = (PortableObject)passedObject;
		ConstrainMovement(portableObject.ConstrainMovement, portableObject.MovementMultiplier);
	}

	private void ConstrainMovement(bool constrainMovement, float multiplier)
	{
		if (constrainMovement)
		{
			_speedModifier.NewSpeedModifier = multiplier;
		}
	}
}
