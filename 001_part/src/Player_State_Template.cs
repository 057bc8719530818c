using UnityEngine;

/// <summary>
///     A State object groups the Behaviors and Transitions that are active while the player is in this state.
///     Use this for a starting template and make this your own.
/// </summary>
public class Player_State_Template : Player_State_Standard
{
    // State Elements
    // Adding behavior
    protected override void SetupPlayerBehaviors()
    {
        // Calling the base first keeps every behavior Player_State_Standard sets up. The template
        // behavior is added alongside them rather than replacing them.
        base.SetupPlayerBehaviors();
        // Add the new Behaviors here.
        _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_Template));
    }

    // Adding transitions
    protected override void SetupPlayerTransitions()
    {
        // Add the new transitions here.
        base.SetupPlayerTransitions(); // Delete if actually adding new transitions. 
    }

    // Adding transition flags
    protected override void SetupStateElementFlags()
    {
        // Set the state element flags here.
    }

    #region State Code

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

    #endregion
}
