/*
 * Fires the inherited Trigger when a named audio log reaches a chosen point in its playback. While
 * enabled, it waits on the manager's begin event. Any log beginning arms it and swaps that
 * subscription for the playing event, whose callback checks the name and the timing. Once the
 * condition holds, it swaps back to waiting for a begin and calls Trigger through Invoke after
 * AdditionalTriggerDelay seconds. Disabling drops both subscriptions.
 */
using UnityEngine;

public class AudioLogTriggerSpecificEventOnTimeLine : TriggerAbstract
{
    public string EventStringToLookFor = "Insert FMOD event name here (look in AudioLogManager)";
    public AudioLogTriggerType AudioLogTriggerType;
    [Tooltip("This number only applies if the play type = SpecificTimeStamp")]
    public float SpecificTriggerTimeStamp = 2;
    [Tooltip("Additional delay added to the trigger - leave 0 if you don't want extra delay")]
    public float AdditionalTriggerDelay = 0;
    [ReadOnly]
    public float TheActualTriggerTime;

    bool _canTrigger = false;
  

    void OnEnable()
    {
        AudioLogManager.OnAudioLogBegin += StartListening;
    }

    void CheckIfTriggerTimeIsReached(float currentTime, AudioLog audioLog, float audioLogLength)
    {
        if(!_canTrigger)
        {
            return;
        }
        if(audioLog.Name != EventStringToLookFor)
        {
            return;
        }

        // WhenAudioLogBegins has no case, so it falls through and fires on the first playing
        // callback for the matching log. With a 2 s timestamp and a 1.5 s log, the timestamp case
        // fires once currentTime reaches 1.5.
        switch (this.AudioLogTriggerType)
        {
            case AudioLogTriggerType.SpecificTimeStamp:
                if (currentTime < Mathf.Min(SpecificTriggerTimeStamp, audioLogLength))
                {
                    return;
                }
                break;
            case AudioLogTriggerType.WhenAudioLogEnds:
                if(currentTime <= audioLogLength)
                {
                    return;
                }
                break;
        }
        
        StopListening();
        Invoke("TriggerDelay", AdditionalTriggerDelay);
        
    }

    void TriggerDelay()
    {
        Trigger();
    }

    void StartListening(float currentTime, AudioLog audioLog, float audioLogLength)
    {
        if(_canTrigger)
        {
            return;
        }
        // Any log beginning arms this, not only the named one. CancelInvoke drops a delayed
        // Trigger still pending from an earlier match.
        CancelInvoke();
        _canTrigger = true;
        AudioLogManager.OnAudioLogBegin -= StartListening;
        AudioLogManager.OnAudioLogPlaying += CheckIfTriggerTimeIsReached;  
        UpdateTriggerTime(audioLogLength);
    }

    private void UpdateTriggerTime(float audioLogLength)
    {
        switch(this.AudioLogTriggerType)
        {
            case AudioLogTriggerType.WhenAudioLogBegins:
                TheActualTriggerTime = 0;
                break;
            case AudioLogTriggerType.SpecificTimeStamp:
                TheActualTriggerTime = Mathf.Min(SpecificTriggerTimeStamp, audioLogLength);
                break;
            case AudioLogTriggerType.WhenAudioLogEnds:
                TheActualTriggerTime = audioLogLength;
                break;
        }
        // Example: a timestamp of 2, a log length of 1.5 and a delay of 0.5 give min(2, 1.5) + 0.5
        // = 2.
        TheActualTriggerTime += AdditionalTriggerDelay;

    }

    void StopListening()
    {
        _canTrigger = false;
        AudioLogManager.OnAudioLogBegin += StartListening;
        AudioLogManager.OnAudioLogPlaying -= CheckIfTriggerTimeIsReached;
    }

    protected override void SecondOnDisable()
    {
        _canTrigger = false;
        AudioLogManager.OnAudioLogBegin -= StartListening;
        AudioLogManager.OnAudioLogPlaying -= CheckIfTriggerTimeIsReached;
        
    }
}
