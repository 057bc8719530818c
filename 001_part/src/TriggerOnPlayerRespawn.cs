/*
 * Fires the trigger each time DoneRespawning is raised while this component is enabled.
 */
using UnityEngine;

public class TriggerOnPlayerRespawn : TriggerAbstract
{
    private void OnEnable()
    {
        Player_Behavior_Respawn.DoneRespawning += TriggerMe;
    }

    private void OnDisable()
    {
        Player_Behavior_Respawn.DoneRespawning -= TriggerMe;
    }

    private void TriggerMe()
    {
        Trigger();
    }
}
