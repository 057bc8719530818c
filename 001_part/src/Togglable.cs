/*
 * Holds an on/off state for a mechanic and calls OnActivate or OnDeactivate as it changes;
 * subclasses override these hooks.
 */
using UnityEngine;
using FullInspector;

public class Togglable : BaseBehavior, ISavable
{
    protected bool _latestActivationState = false;

    public void Activate()
    {
        _latestActivationState = true;
        OnActivate();
    }

    public void Deactivate()
    {
        _latestActivationState = false;
        OnDeactivate();
    }

    public void Toggle()
    {
        _latestActivationState = !_latestActivationState;
        if (_latestActivationState)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    protected virtual void OnActivate() { }

    protected virtual void OnDeactivate() { }

    /// <summary>
    /// Restores only the flag and calls neither hook.
    /// </summary>
    public void Reload(SaveData save)
    {
        _latestActivationState = save.SavedBool;
    }

    public void Save(SaveData save)
    {
        save.SavedBool = _latestActivationState;
    }
}
