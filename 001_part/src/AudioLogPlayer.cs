/*
 * Wraps AudioLogManager with game rules: triggered voice-overs are refused while developer
 * commentary plays, and are counted for the level and unlocked for the jukebox, while commentary
 * and sound-test playback skip those steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioLogPlayer
{
    public AudioLogManager AudioLogManager;

	#region Constructors
	public AudioLogPlayer(AudioLogManager audioLogManager)
    {
        AudioLogManager = audioLogManager;
    }
	#endregion

	#region Play Log methods
	/// <summary>
	/// The unlock happens after PlayLog even when the manager did not queue this container because
	/// another was playing.
	/// </summary>
	public void PlaySpecificAudioLog(VoiceOverContainer vo)
    {
        if (TA_PlayDeveloperCommentary.CURRENTLY_PLAYING_DEVELOPER_COMMENTARY)
        {
            CustomDebug.Log("Currently playing dev log, so cannot trigger " + vo.SubtitlePath, DebugType.Audio);
            return;
        }
		EventLogManager.IncreaseVOsTriggeredInLevel();
        AudioLogManager.PlayLog(vo);
        if (!vo.ShouldNotUnlockForJukebox)
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.UnlockVoiceOver(vo.VoicePath, true);
    }
    public void PlayDeveloperCommentary(VoiceOverContainer devLog)
    {
        AudioLogManager.PlayLog(devLog);
    }

    public void PlaySpecificAudioLogViaSoundTest(VoiceOverContainer vo)
    {
        // StopLog(true) empties the queue first, so the manager is Stopped and PlayLog starts this
        // container at once.
        StopAllAudioLogs();
        AudioLogManager.PlayLog(vo);
    }

    /// <summary>
    /// Each container in the list is unlocked unless flagged, whichever ones the manager actually
    /// queued.
    /// </summary>
    public void PlayInterruptionAudioLog(List<VoiceOverContainer> VOs)
    {
        if (TA_PlayDeveloperCommentary.CURRENTLY_PLAYING_DEVELOPER_COMMENTARY)
        {
            CustomDebug.Log("Currently playing dev log, so cannot trigger " + VOs[0].SubtitlePath, DebugType.Audio);
            return;
        }
		EventLogManager.IncreaseVOsTriggeredInLevel();
		AudioLogManager.InterruptCurrentLogAndPlayNew(VOs);
	    for (int i = 0; i < VOs.Count; i++)
	    {
		    if (!VOs[i].ShouldNotUnlockForJukebox)
			    Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.UnlockVoiceOver(VOs[i].VoicePath, true);
	    }
    }
    #endregion

    #region Stop Log Methods

    public void StopAllAudioLogs()
    {
        AudioLogManager.StopLog(true);
    }
    #endregion

    #region Things to Keep Moving
    public void PauseCurrentAudioLog()
    {
        AudioLogManager.PauseLog();
    }
    #endregion

    /// <summary>
    /// Only logs an error message and returns an empty string.
    /// </summary>
    public string PlayNextAudioLog(bool isTowerSpeak = false)
    {
        Debug.Log("ERROR - PlayNextAudioLog is not used anymore");
        return "";
    }
}
