/// <summary>
/// Standard state without jumping, linear mechanics or slow walk. Because it overrides the
/// transitions without calling the base, only ground-to-air and shadow-sinking are added, and the
/// reload and no-clip transitions are left out.
/// </summary>
public class Player_State_EnvironmentalStorytelling : Player_State_Standard
{
    private Player_StateElement _carryObjectBehavior;
    private Player_StateElement _dropObject;
    private Player_Behavior_ModifySpeed _speedModifier;

    protected override void SetupPlayerBehaviors()
    {
        base.SetupPlayerBehaviors();
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_StandardJump));
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_LinearMechanics));
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_SlowWalkOnInput));
    }

    protected override void SetupPlayerTransitions()
    {
        _stateUtilities.AddStateElementOfType(typeof(Player_Transition_GroundToAir));
        _stateUtilities.AddStateElementOfType(typeof(Player_Transition_StartShadowSinking));
    }

    protected override void SetupStateElementFlags()
    {
        _stateUtilities.FlagStateElementAsContinuous(_carryObjectBehavior, typeof(Player_State_Airborne));
        _stateUtilities.FlagStateElementAsSkippableOnExit(_dropObject, typeof(Player_State_Airborne));
    }
}
