/// <summary>
/// When an AudioLogTriggerSpecificEventOnTimeLine fires during an audio log.
/// </summary>
public enum AudioLogTriggerType
{
    WhenAudioLogBegins,
    SpecificTimeStamp,
    WhenAudioLogEnds
}
