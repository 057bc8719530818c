/*
 * Air state built on the standard state. It removes four behaviors after the base setup, adds its
 * own transitions without calling the base version, and on entry temporarily enables vaulting and
 * a mid-air jump, but only when no object is being carried.
 */
using UnityEngine;

public class Player_State_Airborne : Player_State_Standard
{
    float _doubleJumpThreshold = 0.3f;

    protected override void SetupPlayerBehaviors()
    {
        // The base setup runs first so that the removals below act on whatever it set up.
        base.SetupPlayerBehaviors();

        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_StandardJump));
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_SlowWalkOnInput));
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_TriggerInteract));
        _stateUtilities.RemoveStateElementOfType(typeof(Player_Behavior_LinearMechanics));
    }

    protected override void SetupPlayerTransitions()
    {
        // Needed
        _stateUtilities.AddStateElementOfType(typeof(Player_Transition_AirToGround));
        _stateUtilities.AddStateElementOfType(typeof(Player_Transition_StartShadowSinking));

        // For fun
        _stateUtilities.AddStateElementOfType(typeof(Player_Behavior_ObjectGlow));

        _stateUtilities.AddStateElementOfType(typeof(Player_Transition_StartNoClip));
    }
    protected override void OnEnter()
    {
        if (!_stateUtilities.CheckIfStateElementOfTypeIsActive(typeof(Player_Behavior_CarryingObject)))
        {
            _stateUtilities.EnableStateElementOfTypeTemporarily(typeof(Player_Transition_StartVaulting));
            // With the 0.3 threshold, a TimeSinceLastJump of 0.5 enables jumping again in the air
            // while 0.2 does not.
            if (_playerCommon.TimeSinceLastJump > _doubleJumpThreshold)
                _stateUtilities.EnableStateElementOfTypeTemporarily(typeof(Player_Behavior_StandardJump));
        }
    }
}
