using UnityEngine;

/// <summary>
///     A Behavior object dispenses common behavior(s) among player states. It also keeps the state code clean.
///     In this template, we have created functions that are necessary and required.
///     Delete any function that you don't use. Use this for a starting template and make this your own.
/// </summary>
public class Player_Behavior_Example : Player_Behavior_Base
{
    /// <summary>
    /// Seconds spent with this behavior active. OnExit resets it, so each entry starts counting
    /// from zero.
    /// </summary>
    private float _time;

    public Player_Behavior_Example(Player_Common common) : base(common) { }

    /// <summary>
    ///     Return this element's type tag. This is set to 'MISC' by default and used for general behaviors that do not fit a category.
    /// </summary>
    /// <returns>Returns this element's type tag</returns>
    protected override StateElementType GetStateElementType()
    {
        return StateElementType.Misc;
    }

    /// <summary>
    ///     Called in Update(). Put the logic here that occurs in the player state Update() function.
    /// </summary>
    protected override void OnUpdate()
    {
        // Example: at a steady DeltaTime of about 0.0167, the total passes 3 after roughly 180
        // frames.
        _time += _playerCommon.DeltaTime;
        // Only strictly more than three seconds switches back. The behavior passes itself as the
        // state's object.
        if (_time > 3f)
        {
            Player_Manager.Instance.SetState(typeof(Player_State_Standard), this); 
        }
    }

    /// <summary>
    ///     Called FixedUpdate(). Put the logic here that occurs in the player state FixedUpdate() function.
    /// </summary>
    protected override void OnFixedUpdate()
    {
    }

    /// <summary>
    ///     Called in LateUpdate(). Put the logic here that occurs in the player state LateUpdate() function.
    /// </summary>
    protected override void OnLateUpdate()
    {
    }

    /// <summary>
    ///     Called when the Behavior becomes enabled. This is more appropriate for child classes that inherit from this base class to run code in.
    /// </summary>
    protected override void OnEnter()
    {
        
    }

    /// <summary>
    ///     Called when the Behavior becomes enabled. This event is more appropriate for Player States to run code in; 
    ///     it should be used instead of OnEnter() when extra setting up is necessary before the state should be enabled.
    ///     Pass the object you wish to be used a reference
    /// </summary>
    protected override void OnEnter(object passedObject)
    {
    }

    /// <summary>
    ///     Called when the Behavior becomes disabled.
    /// </summary>
    protected override void OnExit()
    {
        // Clearing here makes a later re-entry wait the full three seconds again.
        _time = 0;
    }
}
