/*
 * Starts or stops one entry, picked by MyIndex, of a TriggerSoundList. The started FMOD event
 * instance is kept in _eventInstance so that a later Stop or a restart can reach it. The instance
 * is released and stopped when the component is destroyed or the application quits.
 */
using FMOD.Studio;
using UnityEngine;

public class TA_PlaySounds : TriggerAction
{
    public TriggerSoundList TriggerSoundList;
    public int MyIndex;
    public Transform TargetTransform;
    public MySoundType MySoundType;
    private EventInstance _eventInstance;
    public STOP_MODE StopMode;

    private void Start()
    {
        // Disabling does not stop other code from calling Trigger directly, so Trigger repeats
        // this null check.
        if (TriggerSoundList == null)
        {
            CustomDebug.LogError("ERROR. Need to assign TriggerSoundList! Disabling for now - " + name, DebugType.Audio, this);
            enabled = false;
            return;
        }
    }

    public override float Trigger()
    {
        if (TriggerSoundList == null)
            return 0f;

        switch (MySoundType)
        {
            case MySoundType.Start:
                // Stops the previous instance before starting a new one, so repeated Start
                // triggers do not stack sounds.
                if (_eventInstance.isValid()) {
                    TriggerSoundList.StopEvent(_eventInstance, MyIndex, StopMode);
                }

                _eventInstance = TriggerSoundList.InstantiateEvent(MyIndex, TargetTransform);
                break;
            case MySoundType.Stop:
                TriggerSoundList.StopEvent(_eventInstance, MyIndex, StopMode);
                break;
        }
        return 0;
    }

    public void UnloadSounds() {
        if (_eventInstance.isValid()) {
            // UnloadSounds runs from OnDestroy and from OnApplicationQuit, so isValid keeps a
            // second call from touching an instance that is already released.
            _eventInstance.release();
            _eventInstance.stop(STOP_MODE.IMMEDIATE);
        }
        Destroy(this);
    }

    private void OnDestroy() {
        UnloadSounds();
    }

    private void OnApplicationQuit() {
        UnloadSounds();
    }
}
