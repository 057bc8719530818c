using System.Collections.Generic;

public class TA_PlayTowerSpeakWithInterruption : TA_PlayTowerSpeak
{
    public string InterruptionTowerSpeakEventName;
    public bool CancelAllSpeaksWithoutPlayingNewOne;

    /// <summary>
    /// Empty override, so the inspector queue settings stay as set.
    /// </summary>
    protected override void SetDefaultDelay() {
    }

    protected override void PlayAudioLog() {
        // Cancel mode stops the playing logs and plays nothing new.
        if (CancelAllSpeaksWithoutPlayingNewOne) {

            //Don't cancel developer commentary
            if (TA_PlayDeveloperCommentary.CURRENTLY_PLAYING_DEVELOPER_COMMENTARY) {
                CustomDebug.Log("Currently playing dev log, so cannot cancel current VO", DebugType.Audio);
                return; 
            }

            Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
            return;
        }

        // The interruption line is added first so it comes before this voice-over in the group.
        var audioLogGroup = new List<VoiceOverContainer>();

        //Play my audiolog
        VoiceOverContainer voiceOverContainer = CreateVoiceOverContainer(GetVoicePath());

        //Both of these criterias need to be met 
        //the player is currently playing an audio log
        //The interruption is set, it is "" if you don't want it to interrupt anything
        if (Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.AudioLogManager.CurrentPlayStatus == AudioLogManager.PlayingStatus.Playing && InterruptionTowerSpeakEventName != "") {
            //Play interruption log
            audioLogGroup.Add(CreateVoiceOverContainer(PREFIX_VOICE_PATH + InterruptionTowerSpeakEventName));
            // This voice-over then queues behind the interruption with no extra wait.
            voiceOverContainer.ShouldQueueIfOtherVoAlreadyPlaying = true;
            voiceOverContainer.WaitDelay = 0;
        }
        audioLogGroup.Add(voiceOverContainer);

        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlayInterruptionAudioLog(audioLogGroup);
    }
}
