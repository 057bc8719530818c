using UnityEngine;

/// <summary>
///     A Transition object switches the player to another state when its conditions are met.
///     In this template, we have created virtual functions that are necessary and required
///     Delete any function that you don't use. Use this for a starting template and make this your own.
/// </summary>
public class Player_Transition_Template : Player_Transition_Base
{
    /// <summary>
    /// Same constructor shape as the behaviors: the shared Player_Common goes straight to
    /// Player_Transition_Base. Keep this signature when copying the template.
    /// </summary>
    public Player_Transition_Template(Player_Common common) : base(common) { }

    /// <summary>
    ///     Return this element's type tag. This is set to 'MISC' by default and will return a Optional transition.
    /// </summary>
    /// <returns>Returns this element's type tag</returns>
    protected override StateElementType GetStateElementType()
    {
        // Change the tag only if the new transition belongs to a specific category. Misc matches
        // the example transition.
        return StateElementType.Misc;
    }

    /// <summary>
    ///     Called to see if the input is triggered. If so, transition to another state based on the game's needs.
    /// </summary>
    protected override void ActivateTransition()
    {

    }

    /// <summary>
    ///     Called in the player state FixedUpdate(). Put the logic here that occurs in the player state FixedUpdate() function.
    /// </summary>
    protected override void OnFixedUpdate()
    {

    }

    /// <summary>
    ///     Called in the player state LateUpdate(). Put the logic here that occurs in the player state LateUpdate() function.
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
    /// </summary>
    protected override void OnEnter(object passedObject)
    {

    }

    /// <summary>
    ///     Called when the Behavior becomes disabled.
    /// </summary>
    protected override void OnExit()
    {

    }

    /// <summary>
    ///     Called when the Collider other enters the trigger. Note that in order for this event to be called a rigidbody must be part of the collider.
    ///     Note that both the objects must have a proper collider on them.
    /// </summary>
    /// <param name="collision"></param>
    protected override void OnCollisionEnter(Collision collision)
    {

    }

    /// <summary>
    ///     Called during Update() for as long as the Collider other is touching the trigger.
    ///     Note that both the objects must have a proper collider on them.
    /// </summary>
    /// <param name="collision"></param>
    protected override void OnCollisionStay(Collision collision)
    {

    }

    /// <summary>
    ///     Called when the Collider other has stopped touching the trigger.
    ///     Note that both the objects must have a proper collider on them.
    /// </summary>
    /// <param name="collision"></param>
    protected override void OnCollisionExit(Collision collision)
    {

    }

    /// <summary>
    ///     Called when the Collider other enters the trigger. Note that in order for this event to be called a rigidbody must be part of the collider.
    ///     Note that the trigger object(this) must have a trigger collider on it.
    /// </summary>
    /// <param name="collider"></param>
    protected override void OnTriggerEnter(Collider collider)
    {

    }

    /// <summary>
    ///     Called during Update() for as long as the Collider other is touching the trigger.
    ///     Note that the trigger object(this) must have a trigger collider on it.
    /// </summary>
    /// <param name="collider"></param>
    protected override void OnTriggerStay(Collider collider)
    {

    }

    /// <summary>
    ///     Called when the Collider other has stopped touching the trigger.
    ///     Note that the trigger object(this) must have a trigger collider on it.
    /// </summary>
    /// <param name="collider"></param>
    protected override void OnTriggerExit(Collider collider)
    {

    }
}
