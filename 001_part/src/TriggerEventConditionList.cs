/*
 * Fires its trigger once every EventCondition on the same GameObject reports that it is met.
 * Checks run on a throttled interval set by UpdatePriority and are skipped while CanTrigger is
 * false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(EventCondition))]
public class TriggerEventConditionList : TriggerAbstract
{
    private List<EventCondition> _eventConditions = new List<EventCondition>();
    public StaticHelperClass.UpdatePriority UpdatePriority = StaticHelperClass.UpdatePriority.B_Medium;

    protected override void SecondAwake()
    {
        // The list is collected once at startup, so conditions added later are not checked.
        _eventConditions = GetComponents<EventCondition>().ToList();
    }

    protected override void SecondUpdate()
    {
        if(!StaticHelperClass.UpdateInterval(UpdatePriority))
            return;
        
        if (CanTrigger == false)
            return;

        CheckIfAllConditionsAreMet();
    }

    private void CheckIfAllConditionsAreMet()
    {
        // Stops at the first unmet condition; an empty list falls through and triggers.
        for (int i = 0; i < _eventConditions.Count; ++i)
        {
            if (_eventConditions[i].ConditionMet() == false)
                return;
        }
        
        Trigger( false );
    }
}
