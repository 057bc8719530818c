/*
 * Builds a VoiceOverContainer for a tower-speak voice-over and hands it to the shared audio log
 * player. The voice path is the prefix for the saved voice-over language followed by
 * TowerSpeakEventName. Subclasses override SetDefaultDelay, PlayAudioLog and GetVoicePath. Trigger
 * skips builds without voice-over and trailer mode. It plays once per instance unless
 * ShouldPlayAgainAfterDeath is set.
 */
using FullInspector;
using UnityEngine;

public class TA_PlayTowerSpeak : TriggerAction
{

    /// <summary>
    /// Copied into the container's WaitDelay; SetDefaultDelay overwrites it with zero when queuing
    /// was left off.
    /// </summary>
    public float QueueWaitDelay = 5.0f;
    public string TowerSpeakEventName;
    public bool ShouldPlayAgainAfterDeath;
    public bool ShouldQueueIfOtherVoIsAlreadyPlaying;

    [InspectorTooltip("Used for VOs that will be player randomly in the game - to make sure we don't repeat VOs")]
    public bool DontPlayVOIfUnlockedPreviously;

    [InspectorTooltip("Leave null for 2D sound")]
    public Transform SoundPositionIn3D;
    public bool DontShowSubtitles;
    public bool DontUnlockForJukebox;
    /// <summary>
    /// With ShouldPlayAgainAfterDeath off, this flag blocks every later trigger of this instance
    /// once it is set.
    /// </summary>
    private bool _hasBeenTriggered;

    private const float DEFAULT_QUEUE_DELAY = 0f;

    // ReSharper disable once MemberCanBePrivate.Global
    // ReSharper disable once FieldCanBeMadeReadOnly.Global
    public static string PREFIX_VOICE_PATH => GameSettingsData.VOICE_OVER_LANGUAGE_VALUES[Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VoiceOverLanguage];

    /// <summary>
    /// Voice-over that played first will always play. Only default delay will be played if it wasn't set in the inspector.
    /// </summary>
    protected virtual void SetDefaultDelay() {
        // Example: queuing off with QueueWaitDelay 5 gives WaitDelay 0 and queuing on. The fields
        // themselves change, so every later trigger also uses delay 0 with queuing.
        if (!ShouldQueueIfOtherVoIsAlreadyPlaying) {
            QueueWaitDelay = DEFAULT_QUEUE_DELAY;
            ShouldQueueIfOtherVoIsAlreadyPlaying = true;
        }
    }

    protected virtual void PlayAudioLog() {
        // The full path, language prefix included, is used both for the duplicate check and for
        // playback.
        VoiceOverContainer voiceOverContainer = CreateVoiceOverContainer(GetVoicePath());

        //Some VO may not be set for flags and should repeats, so this will ensure we don't repeat them in the same game. 
        if (DontPlayVOIfUnlockedPreviously && CheckIfVOHasAlreadyBeenPlayed(voiceOverContainer.VoicePath)) {
            return;
        }
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(voiceOverContainer);
    }

    protected virtual string GetVoicePath() {
        return PREFIX_VOICE_PATH + TowerSpeakEventName;
    }

    protected VoiceOverContainer CreateVoiceOverContainer(string voicePath) {
        // The same path serves as both voice and subtitle path, and IsTowerSpeak is always true
        // here.
        return new VoiceOverContainer() {
            VoicePath = voicePath, 
            SubtitlePath = voicePath, 
            IsTowerSpeak = true, 
            ShouldQueueIfOtherVoAlreadyPlaying = ShouldQueueIfOtherVoIsAlreadyPlaying,
            ShouldPlayAgainAfterDeath = ShouldPlayAgainAfterDeath,
            WaitDelay = QueueWaitDelay,
            VO3DSoundPosition = SoundPositionIn3D,
            DontShowSubtitlesWhilePlaying = DontShowSubtitles,
            ShouldNotUnlockForJukebox = DontUnlockForJukebox
        };
    }

    public override float Trigger()
    {
        if (!BuildManager.UseVoiceOverAudio || BuildManager.TrailerMode)
            return 0;

        if (!ShouldPlayAgainAfterDeath && _hasBeenTriggered)
            return 0;

        SetDefaultDelay();
        PlayAudioLog();

        // Set even when PlayAudioLog returned early because the voice-over was already unlocked.
        _hasBeenTriggered = true;

        return 0;
    }

    // ReSharper disable once InconsistentNaming
    protected bool CheckIfVOHasAlreadyBeenPlayed(string voName) {
        // Matches the full prefixed path against the saved unlocked list. A voice-over unlocked
        // under another language prefix therefore does not count.
        return Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Contains(voName);
    }
}
