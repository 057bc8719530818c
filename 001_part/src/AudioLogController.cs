/*
 * Plays one voice-over at a time through a single FMOD event instance built from a
 * VoiceOverContainer's path. It exposes the instance's playback state, length and timeline
 * position for seeking, pausing and stopping. Pause and stop are announced through static events
 * shared by all instances. When the container has a 3D position, handlers on the connection hall
 * loading events move the sound back to that transform around scene activation, and StopAudio
 * removes them again.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class AudioLogController : MonoBehaviour
{
    private int _currentPlaybackPosition;
    private VoiceOverContainer _currentVO;

    private bool _hasReceivedVO;

    public static event TowerSpeak OnPlay;
    public static event TowerSpeak OnPlaying;
    public static event TowerSpeak OnPause;
    public static event TowerSpeak OnStop;

    public delegate void TowerSpeak(string path);

    //paths for pause action
    public static readonly string PAUSE_STRING_TRUE = "TRUE";
    public static readonly string PAUSE_STRING_FALSE = "FALSE";

    //fmod runtime manager stuffs
    private EventInstance _eventInstance;
    private EventDescription _eventDescription;
    private PLAYBACK_STATE _playbackState;
    private int _currentLength;

    /// <summary>
    /// Splits on '\n' and trims each entry, which also strips a trailing '\r'. Empty lines are
    /// kept.
    /// </summary>
    private List<string> ReadLinesFromTextFile(TextAsset t)
    {
        string[] lines = t.text.Split('\n');
        List<string> result = new List<string>();
        foreach (var line in lines)
        {
            result.Add(line.Trim());
        }

        return result;
    }

    public PLAYBACK_STATE GetPlaybackState()
    {
        // The handle turns invalid once the released instance has stopped, so a finished
        // voice-over reads as STOPPED. So does any call before the first PlayAudio.
        if (!_eventInstance.isValid() || !_hasReceivedVO)
            return PLAYBACK_STATE.STOPPED;

        _eventInstance.getPlaybackState(out _playbackState);

        return _playbackState;
    }

    public void PlayAudio(VoiceOverContainer vo)
    {
        _hasReceivedVO = true;
        //play and update the position in case 3d position has been changing since last play!
        StopAudio();
        _currentVO = vo;
        _eventInstance = RuntimeManager.CreateInstance(_currentVO.VoicePath);

        //if emitter has been set!
        if (vo.VO3DSoundPosition != null)
            Position3DDelegateMethod(true);

        // Places the instance at the emitter before it starts. The string argument only matches
        // the scene event signature and is ignored.
        UpdateMy3DPosition("");
        
        _eventInstance.start();
        // Releasing right after start lets FMOD free the instance once it stops, while the handle
        // stays usable until then.
        _eventInstance.release();
        
    }

    private void Position3DDelegateMethod(bool subscribe)
    {
        if (_currentVO.VO3DSoundPosition == null)
            return;

        if (subscribe)
        {
            Loading_ConnectionHallManager.OnBeforeActivatingNextScene +=
                UpdateMy3DPosition;
            Loading_ConnectionHallManager.OnAfterActivatingNextScene +=
                UpdateMy3DPosition;
        }
        else
        {
            Loading_ConnectionHallManager.OnBeforeActivatingNextScene -=
                UpdateMy3DPosition;
            Loading_ConnectionHallManager.OnAfterActivatingNextScene -=
                UpdateMy3DPosition;
        }
    }

    private void UpdateMy3DPosition(string sceneName)
    {
        if (_currentVO.VO3DSoundPosition != null)
            _eventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(_currentVO.VO3DSoundPosition.position));
    }

    /// <summary>
    /// Shifts the timeline by a signed number of seconds, clamped to the clip. At 25000 ms in a
    /// 30000 ms clip, +10 gives 35000, which is clamped to 30000. At 5000 ms, -10 gives -5000,
    /// which is clamped to 0.
    /// </summary>
    public void IncreaseCurrentTimeLinePosition(int newPositionInSeconds)
    {
        if (!_eventInstance.isValid())
            return;

        const int millisecondsPerSecond = 1000;
        int newTimeLinePosition = GetCurrentTimeLinePositionInMilliseconds + newPositionInSeconds * millisecondsPerSecond;
        if (newTimeLinePosition <= 0)
            newTimeLinePosition = 0;

        int lengthOfCurrentClip = GetLengthOfCurrentClipInMilliseconds;
        if (newTimeLinePosition >= lengthOfCurrentClip)
            newTimeLinePosition = lengthOfCurrentClip;

        _eventInstance.setTimelinePosition(newTimeLinePosition);
    }

    public int GetLengthOfCurrentClipInMilliseconds
    {
        get
        {
            if (!_eventInstance.isValid())
            {
                Debug.Log("EventInstance is not valid");
                return 0;
            }

            _eventInstance.getDescription(out _eventDescription);
            _eventDescription.getLength(out _currentLength);
            return _currentLength;
        }
    }

    public int GetCurrentTimeLinePositionInMilliseconds
    {
        get
        {
            if (!_eventInstance.isValid())
            {
                return 0;
            }

            _eventInstance.getTimelinePosition(out _currentPlaybackPosition);

            return _currentPlaybackPosition;
        }
    }

    public void PauseAudio(bool shouldPause)
    {
        if (_eventInstance.isValid())
            _eventInstance.setPaused(shouldPause);

        if (OnPause != null)
        {
            // Sends the TRUE or FALSE marker instead of a path, and fires even when no instance is
            // valid.
            OnPause(shouldPause ? PAUSE_STRING_TRUE : PAUSE_STRING_FALSE);
        }
    }

    public void StopAudio()
    {
        if (_eventInstance.isValid())
            _eventInstance.stop(STOP_MODE.ALLOWFADEOUT);

        if (OnStop != null)
        {
            OnStop(_currentVO.VoicePath);
        }

        Position3DDelegateMethod(false);
    }
}
