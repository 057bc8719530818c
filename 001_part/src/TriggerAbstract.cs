using UnityEngine;
using FullInspector;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// Runs its TriggerActions in order, and each action's returned delay holds back the next one.
/// </summary>
public abstract class TriggerAbstract : BaseBehavior, ISavable
{
    [InspectorOrder(0)]
    [InspectorHeader("Trigger Actions:")]
    public bool ManuallyPopulate;
    [InspectorShowIf("ManuallyPopulate")]
    public List<TriggerAction> TriggerActions = new List<TriggerAction>();
    [InspectorDivider]
    [InspectorHeader("Trigger Settings:")]
    public bool CanTrigger = true;
    public bool OneShot;
    public bool ResetQueueOnTrigger;
    public bool UseQuickFixForFrameSkipping;
    public bool UsableWithoutTriggerActions;
    protected bool _triggered;
    protected float _countdown;
    protected int _index;
    int _lastFrameTriggered = -1;
    int _timesTriggeredThisFrame = 0;
    int _timesAllowedToBeTriggeredInOneFrame = 10;

    public TriggerDelegate OnTriggerActivated;
    public TriggerOn OnTriggerOn;
    public TriggerOff OnTriggerOff;

    public delegate void TriggerDelegate();
    public delegate void TriggerOn();
    public delegate void TriggerOff();
    
    public bool Triggered
    {
        get { return _triggered; }
    }

    public void SetIfCanTrigger(bool canTrigger, bool resetQueue = false)
    {
        CanTrigger = canTrigger;

        // These callbacks fire on every call, even when CanTrigger did not change.
        if (canTrigger && OnTriggerOn != null)
        {
            OnTriggerOn();
        }
        else if (!canTrigger && OnTriggerOff != null)
        {
            OnTriggerOff();
        }

        if (resetQueue)
        {
            ResetQueue();
        }
    }

    public void CancelTrigger(bool resetQueue = true)
    {
        _triggered = false;
        if (resetQueue)
        {
            ResetQueue();
        }
    }

    /// <summary>
    /// Setting _triggered to false pauses the list at _index. Setting it to true resumes from there
    /// unless the queue is reset.
    /// </summary>
    public void ToggleTrigger(bool resetQueue = false)
    {
        if (CanTrigger)
        {
            _triggered = !_triggered;
        }
        else
        {
            _triggered = false;
        }
        if (resetQueue)
        {
            ResetQueue();
        }
    }

    public void ResetQueue()
    {
        _countdown = 0;
        _index = 0;
    }

    public virtual float Trigger(bool resetQueue = false)
    {
        //prevents infinite recursive loops that will crash unity
        if (_lastFrameTriggered == Time.frameCount)
        {
            // Within one frame, the 12th call onward returns early, since the count starts at 0 on
            // the first call and the limit is 10. Calls count even when CanTrigger is false.
            _timesTriggeredThisFrame++;
            if (_timesTriggeredThisFrame > _timesAllowedToBeTriggeredInOneFrame)
            {
                CustomDebug.Log("Possible infinite resursive loop in " + gameObject.name, DebugType.Standard, this);
                return 0;
            }

        }
        else
        {
            _timesTriggeredThisFrame = 0;
        }
        _lastFrameTriggered = Time.frameCount;

        if (!CanTrigger)
        {
            return 0;
        }

        // This fires before _triggered is set and before OneShot turns the trigger off.
        if (OnTriggerActivated != null)
        {
            OnTriggerActivated();
        }

        _triggered = true;

        if (resetQueue || ResetQueueOnTrigger)
        {
            ResetQueue();
        }

        if (OneShot)
        {
            // This goes through SetIfCanTrigger, so OnTriggerOff fires.
            SetIfCanTrigger(false, false);
        }

        // have to activate list in Late Update to get all of the Render Flip Book stuff to work. That's the wack fix to the wack fix.
        if (!UseQuickFixForFrameSkipping)
        {
            ActivateList();
        }

        return 0;
    }

    protected override void Awake()
    {
        base.Awake();

        if (!ManuallyPopulate)
        {
            Populate();
        }

        // With no actions the component is disabled, so LateUpdate never runs the list.
        // SecondAwake still runs.
        if (!UsableWithoutTriggerActions && TriggerActions.Count < 1)
        {
            if (Application.isEditor)
            {
                CustomDebug.LogError(gameObject.name + " has an empty trigger list", DebugType.Triggers, this);
            }

            enabled = false;
        }

        SecondAwake();
    }

    [InspectorOrder(1)]
    [InspectorButton, InspectorShowIf("ManuallyPopulate")]
    public void Populate()
    {
        TriggerActions = GetComponents<TriggerAction>().ToList();
    }

    void OnDisable()
    {
        SecondOnDisable();
    }

    void ActivateList()
    {
        // Actions run until one returns a delay above 0. E.g. with delays 0, 2, 0 the first two
        // run now and the third about 2 seconds later.
        while (_triggered && _countdown <= 0)
        {
            if (TriggerActions.Count - _index > 0)
            {
                if (TriggerActions[_index] == null)
                {
                    // Removing keeps _index where it is, so the next entry moves into this slot.
                    RemoveActionAt(_index);
                }
                else
                {
                    _index++;

                    //trigger the index action
                    float delay = TriggerActions[_index - 1].Trigger();

                    //add the trigger action's delay to the end of the previous trigger action
                    _countdown += delay;
                }
            }
            else
            {
                // The queue is finished, so it rewinds for the next trigger.
                _triggered = false;
                _index = 0;
            }
        }
    }

    void LateUpdate()
    {
        // The countdown never goes below 0, so an action's delay starts counting from zero.
        _countdown = Mathf.Max(0, _countdown - Time.deltaTime);

        ActivateList();

        SecondUpdate(); // wack fix #3, this function will execute where ever it is overridden
    }

    void RemoveActionAt(int index)
    {
        TriggerActions.RemoveAt(index);
    }


    // We have to call the Local version, instead of the overriden one because Unity optimizes
    // by storing references to the base classes. If you call the Unity updates from a parent
    // class in a child class, the child class updates will not execute, because it
    // never stored a reference to them -_-. If you are in a child Trigger class and you
    // use any of the Unity built functions, you need to use these wack fixes instead. /shrug
    protected virtual void SecondUpdate()
    {
    }

    protected virtual void SecondAwake()
    {
    }

    protected virtual void SecondOnDisable()
    {
    }

    /// <summary>
    /// Only CanTrigger is saved; a running queue and _triggered are not restored. Reload fires
    /// OnTriggerOn or OnTriggerOff.
    /// </summary>
    public void Save(SaveData save)
    {
        save.SavedBool = CanTrigger;
    }

    public void Reload(SaveData save)
    {
        SetIfCanTrigger(save.SavedBool);
    }
}
