using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// A list of soundevents that will be triggered using a UnityEvent. A SoundEvent can then be played at a Transform.
/// </summary>
public class TriggerSoundList : MonoBehaviour
{
    //A list of soundevents that will be played using the "Play" method. 
    [EventRef]
    public List<string> MySoundEvents;

    //A list of transforms that the events in MySoundEvents List will play at.
    private List<Transform> _eventTransforms;

    //The list of EventInstances that will be played, paused and stopped.
    public List<EventInstance> EventInstances = new List<EventInstance>();

    //Initializes the lists. This needs to be done since we do not know how many events a trigger should play before gametime.
    private void Awake()
    {
        // Both lists get one slot per event so InstantiateEvent can assign by index. Default
        // EventInstances stay invalid until created.
        EventInstances = new List<EventInstance>(MySoundEvents.Count);
        _eventTransforms = new List<Transform>(MySoundEvents.Count);

        for (var i = 0; i < MySoundEvents.Count; i++)
        {
            EventInstances.Add(new EventInstance());
            _eventTransforms.Add(null);
        }
    }

    /// <summary>
    /// Instantiates a sound at this script's transform, and adds it to the list of EventInstances (which is used to update the transforms).
    /// </summary>
    public EventInstance InstantiateEvent(int index, Transform t)
    {
        EventInstances[index] = RuntimeManager.CreateInstance(MySoundEvents[index]);
        // Starts at this object's position. When t is given, t's position replaces it, and Update
        // keeps following t.
        EventInstances[index].set3DAttributes(RuntimeUtils.To3DAttributes(transform.position));
        _eventTransforms[index] = t;
        if (_eventTransforms[index] != null)
            EventInstances[index].set3DAttributes(RuntimeUtils.To3DAttributes(_eventTransforms[index].position));
        EventInstances[index].start();
        // Released right after start, so FMOD frees the instance once it ends and the stored
        // handle then becomes invalid.
        EventInstances[index].release();

        return EventInstances[index];
    }

    public void StopEvent(EventInstance eventInstance, int index, STOP_MODE stopMode)
    {
        EventInstance instance = eventInstance;

        // If the passed handle is invalid, this falls back to the instance stored at index.
        if (!instance.isValid())
        {
            instance = EventInstances[index];
        }

        if (instance.isValid())
        {
            instance.release();
            instance.stop(stopMode);
        }
    }

    private void Update()
    {
        for (int i = 0; i < EventInstances.Count; i++)
        {
            // Only live instances that have a transform are moved. Finished or never-created ones
            // fail isValid.
            if (EventInstances[i].isValid() && _eventTransforms[i] != null)
                EventInstances[i].set3DAttributes(RuntimeUtils.To3DAttributes(_eventTransforms[i].position));
        }
    }

}
