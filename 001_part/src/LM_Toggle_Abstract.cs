/*
 * Base for triggers that forward activate, deactivate or toggle commands to every Togglable in
 * MechanicsToToggle; subclasses decide when to call them.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;

public class LM_Toggle_Abstract : BaseBehavior
{
    public HashSet<Togglable> MechanicsToToggle;

    [UnityEngine.HideInInspector] public bool CanUse = true;

    [InspectorButton]
    public virtual void Activate()
    {
        SetMechanics(true);
    }

    [InspectorButton]
    public virtual void Deactivate()
    {
        SetMechanics(false);
    }
    
    [InspectorButton]
    public virtual void Toggle()
    {
        ToggleMechanics();
    }

    protected void SetMechanics(bool activate)
    {
        foreach (Togglable togglable in MechanicsToToggle)
        {
            if (activate)
            {
                togglable.Activate();
            }
            else
            {
                togglable.Deactivate();
            }
        }
    }
    /// <summary>
    /// Each mechanic flips its own state, so mechanics that start in different states stay
    /// opposite.
    /// </summary>
    protected void ToggleMechanics()
    {
        foreach (Togglable togglable in MechanicsToToggle)
        {
            togglable.Toggle();
        }
    }

}
