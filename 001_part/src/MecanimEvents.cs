/*
 * Static relay for animator state events: callers invoke StateEntered or StateEnded, which pass
 * the AnimatorStateInfo to any handlers subscribed to OnStateEntered or OnStateEnded and do
 * nothing when there are none.
 */
using UnityEngine;
using UnityEngine.Events;

public static class MecanimEvents
{
    public static VoidAnimatorStateInfo OnStateEntered;
    public static VoidAnimatorStateInfo OnStateEnded;
    public delegate void VoidString(string value);
    public delegate void VoidAnimatorStateInfo(AnimatorStateInfo info);
    public delegate void VoidNonParameter();

    public static void StateEnded(AnimatorStateInfo endedState)
    {
        if (OnStateEnded != null) OnStateEnded(endedState);
    }

    public static void StateEntered(AnimatorStateInfo enteredState)
    {
        if (OnStateEntered != null) OnStateEntered(enteredState);
    }
}
