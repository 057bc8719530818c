using UnityEngine;

/// <summary>
/// A request to play a voice-over: which event and subtitles, and how it is queued and played.
/// </summary>
public struct VoiceOverContainer
{
    public string VoicePath;
    public string SubtitlePath;

    public bool IsTowerSpeak;
    public bool ShouldQueueIfOtherVoAlreadyPlaying;
    public bool ShouldPlayAgainAfterDeath;
    public bool DontShowSubtitlesWhilePlaying;
    public bool ShouldNotUnlockForJukebox;
    public float WaitDelay;

    public Transform VO3DSoundPosition;
}
