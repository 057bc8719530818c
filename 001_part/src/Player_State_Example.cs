using UnityEngine;
/// <summary>
///     A State object groups the Behaviors and Transitions that are active while the player is in this state.
///     Use this for a starting template and make this your own.
/// </summary>
public class Player_State_Example : Player_State_Standard
{
    // State Elements
    // Behaviors
    private Player_StateElement _exampleBehavior;
    /// <summary>
    /// Runs the standard setup first, then swaps the standard move behavior for the example
    /// behavior.
    /// </summary>
    protected override void SetupPlayerBehaviors()
    {
        // The removal below only has something to remove if this base setup added
        // Player_Behavior_StandardMove, so keep this call first.
        base.SetupPlayerBehaviors();
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_StandardMove));
        // The returned element is kept so SetupStateElementFlags can flag this exact instance.
        _exampleBehavior = _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Example)); 
    }

    // Transitions
    protected override void SetupPlayerTransitions()
    {
        // Add the new transitions here.
        _stateUtilities.AddStateElementOfType(typeof(Player_Transition_Example)); 
    }

    // Set the state element flags here.
    protected override void SetupStateElementFlags()
    {
        // Marks the example behavior as continuous with Player_State_CarryingObject.
        _stateUtilities.FlagStateElementAsContinuous(_exampleBehavior, typeof(Player_State_CarryingObject)); 
    }

    /// <summary>
    ///     Called when state is first enabled. Use this function to deactivate or re-activate Behaviors and Transitions.
    /// </summary>
    protected override void OnEnter()
    {
    }

    /// <summary>
    ///     Called when the BaseState becomes enabled. Since this function passes an object, this function is better suited for Child classes that derive
    ///     from this class to run code in.
    /// </summary>
    protected override void OnEnter(object passedObject)
    {
        //for example with an object, it will enable the object if true. If you don't want to enable, make it false
        ExampleObject exampleObject = passedObject as ExampleObject;
        // Null, or any object that is not an ExampleObject, leaves every element as it is.
        // Player_Transition_Example enters with null.
        if (exampleObject == null)
        {
            return;
        }
        // Each change depends on the passed object's flags, so different ExampleObjects can leave
        // different elements active on each entry.
        if (exampleObject.EnabledWhenCarryingObject)
        {
            _stateUtilities.EnableStateElementOfTypeTemporarily(typeof(Player_Transition_PickUpObject));
        }

        //example if we want to be able to not be able to jump while carrying the object in this state
        if (exampleObject.PreventJumping)
        {
            _stateUtilities.DisableStateElementOfTypeTemporarily(typeof(Player_Behavior_StandardJump));
        }


    }

    /// <summary>
    ///     Called when the state is no longer the current state. Use this function to deactivate or re-activate Behaviors and Transitions 
    ///     that must return back to its original state. Unflagged Behaviors and Transitions will not be affected.
    /// </summary>
    protected override void OnExit()
    {

    }

    /// <summary>
    ///     Called in the player state Update().
    /// </summary>
    protected override void OnUpdate()
    {
        
    }

    /// <summary>
    ///     Called in the player state FixedUpdate().
    /// </summary>
    protected override void OnFixedUpdate()
    {
        
    }

    /// <summary>
    ///     Called in the player state LateUpdate().
    /// </summary>
    protected override void OnLateUpdate()
    {
        
    }
}
