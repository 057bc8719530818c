/*
 * For each listed trigger, turns firing on, turns it off, or flips it from that trigger's current
 * CanTrigger, passing ResetQueue through. The default turns triggers off. An empty list does
 * nothing.
 */
using System.Collections.Generic;
using FullInspector;

public class TA_SetIfCanTrigger : TriggerAction
{
    public List<TriggerAbstract> Triggers = new List<TriggerAbstract>();
    public SetActiveType SetTriggerTo = SetActiveType.CanNotTrigger;
    public bool ResetQueue;

    public enum SetActiveType
    {
        CanTrigger,
        CanNotTrigger,
        Toggle
    }

    public override float Trigger()
    {
        if(Triggers.Count < 1)
        {
            return 0;
        }

        foreach (TriggerAbstract useThisTrigger in Triggers)
        {
            if(SetTriggerTo == SetActiveType.CanNotTrigger)
            {
                useThisTrigger.SetIfCanTrigger(false, ResetQueue);
            }
            else if(SetTriggerTo == SetActiveType.CanTrigger)
            {
                useThisTrigger.SetIfCanTrigger(true, ResetQueue);
            }
            else//Toggle
            {
                // Each trigger is flipped from its own state, so triggers at true and false become
                // false and true. A trigger listed twice flips twice and ends unchanged.
                useThisTrigger.SetIfCanTrigger(!useThisTrigger.CanTrigger, ResetQueue);
            }
        }

        return 0;
    }
}
