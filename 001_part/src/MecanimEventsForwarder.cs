using UnityEngine;

//Sits on the camera root's animator states and tells MecanimEvents when a state is entered or ended.
public class MecanimEventsForwarder : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MecanimEvents.StateEntered(stateInfo);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MecanimEvents.StateEnded(stateInfo);
    }
}
