/*
 * Runs a sound test window that browses the voice-over and music paths unlocked in the save's
 * progress data and plays them through the game's music manager. Opening the window stores
 * whatever voice-over and music were playing and stops audio logs. Closing it stops the test
 * audio, replays the stored items and raises OnSoundTest(true). Each list keeps its own clamped
 * index, stepped from inspector buttons. Labels come from FMOD event descriptions when
 * _showProperDisplayName is set.
 */
using FMOD.Studio;
using System;
using UnityEngine;
using UnityEngine.UI;
using static MenuManager;

public class SoundTestManager : MonoBehaviour
{
    /* Custom events for when the Sound Test Window is opened or closed */
    public static event PauseMenuDelegate OnSoundTest;

    /* Inspector References */
    public Text VoiceOverPath;
    public Text MusicPath;
    public Text VoiceOverCount;
    public Text MusicCount;
    public GameObject TransparentBackground;

    /// <summary>
    /// Not reset on enable, so the window reopens at the last position, clamped to the current list
    /// length.
    /// </summary>
    private int _voIndex;
    private int _musicIndex;

    /// <summary>
    /// Shown in place of a name when a list is null or empty.
    /// </summary>
    private const string NOTHING_UNLOCKED = "-";

    #region Start

    /* Open and Close */
    protected virtual void OnEnable()
    {
        // Must run before StopAllAudioLogs, since stopping sets the status to Stopped and the
        // current path could no longer be saved.
        SavePrevious();
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
        // A step of 0 only redraws the labels, clamping the stored index if the unlocked list
        // changed size.
        ChangeVoiceOver(0);
        ChangeMusic(0);
        TransparentBackground.SetActive(true);
    }

    protected virtual void OnDisable()
    {
        // Subtitles are turned off here because PlayVoiceOver turns them on.
        Player_Manager.Instance.Common.MenuManager.ToggleSubtitles(false);
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
        RestorePrevious();
        TransparentBackground.SetActive(false);

        if (OnSoundTest != null)
            OnSoundTest(true);
    }
    #endregion

    #region External Functions

    /* INSPECTOR */
    public void ToggleGameObject()
    {
        // Flipping the active state triggers OnEnable or OnDisable, so this opens or closes the
        // window along with its save and restore.
        gameObject.SetActive(!gameObject.activeSelf);
    }
    #endregion

    private string _previousVoiceOver = "";
    private string _previousMusic = "";
    protected bool _showProperDisplayName = true;

    #region Saving
    private void SavePrevious()
    {
        // An empty string means there is no voice-over to restore; it is reset so a path from an
        // earlier opening is not replayed.
        _previousVoiceOver = "";
        if(Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.AudioLogManager.CurrentPlayStatus != AudioLogManager.PlayingStatus.Stopped && Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.AudioLogManager.CurrentAudioLog.CurrentVoiceOverPath != null)
        {
            _previousVoiceOver = Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.AudioLogManager.CurrentAudioLog.CurrentVoiceOverPath;
        }

        _previousMusic = Player_Manager.Instance.Common.MusicManager.CurrentMusic;
    }

    private void RestorePrevious()
    {
        if(_previousVoiceOver != "")
        {
            // Rebuilds the saved voice-over with the sound test's container settings and starts it
            // again from its path.
            VoiceOverContainer voContainer = CreateVoiceOverContainer(_previousVoiceOver);
            Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLogViaSoundTest(voContainer);
            Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.AudioLogManager.PauseMenuEvent(true); // Pause to make sure it doesn't play if Trinity ISN'T being spoken to
        }
        if (_previousMusic != "")
        {
            Player_Manager.Instance.Common.MusicManager.PlayMusic(_previousMusic, true);
        }
    }
    #endregion

    #region Voice Over

    //INSPECTOR
    public void ChangeVoiceOver(int direction)
    {
        if (VoiceOverPath == null)
            return;

        if (Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked == null || Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Count == 0)
        {
            VoiceOverPath.text = NOTHING_UNLOCKED;
            VoiceOverCount.text = "";
            return;
        }

        /* Mega Change */
        if (Input.GetKey(KeyCode.LeftControl))
            direction *= 10;

        _voIndex += direction;

        // Clamps rather than wraps: with 5 items at index 3, a Control-held step of 1 becomes 10,
        // giving 13, which clamps to 4 and shows "(5 / 5)".
        if (_voIndex >= Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Count)
            _voIndex = Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Count - 1;
        else if (_voIndex < 0)
            _voIndex = 0;

        string voPath = GetJukeboxDisplayName(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked[_voIndex]);
        VoiceOverPath.text = voPath.ToUpper();
        VoiceOverCount.text = $"({_voIndex + 1} / {Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Count})";
    }

    #region Jukebox Display Names
    private string GetJukeboxDisplayName(string path)
    {
        // The asterisk marks a label that fell back to the raw path because FMOD gave no display
        // name.
        string returnValue = path + "*";

        if (!_showProperDisplayName)
        {
            return path;
        }

        string originalValue = returnValue;
        // An instance is created only to reach its EventDescription; it is never started.
        EventInstance eventInstance = FMODUnity.RuntimeManager.CreateInstance(path);
        if (!eventInstance.isValid())
        {
            return originalValue;
        }

        EventDescription eventDescription;
        eventInstance.getDescription(out eventDescription);
        string jukeboxDisplayName = MusicManager.GetJukeboxDisplayName(eventDescription);
        if (jukeboxDisplayName != "")
        {
            returnValue = jukeboxDisplayName;
        }

        eventInstance.release();
        // Line breaks are stripped so the label stays on one line.
        returnValue = returnValue.Replace(Environment.NewLine, "");
        returnValue = returnValue.Replace("\n", "");
        returnValue = returnValue.Replace("\r", "");
        returnValue = returnValue.Replace("\r\n", "");

        return returnValue;
    }
    #endregion

    protected VoiceOverContainer CreateVoiceOverContainer(string path)
    {
        // Voice and subtitle share the path, the voice-over is placed at the player's body, and it
        // does not queue behind other voice-overs.
        return new VoiceOverContainer()
        {
            VoicePath = path,
            SubtitlePath = path,

            IsTowerSpeak = true,
            ShouldQueueIfOtherVoAlreadyPlaying = false,
            ShouldPlayAgainAfterDeath = false,
            WaitDelay = 0f,
            VO3DSoundPosition = Player_Manager.Instance.Common.PlayerBodyTransform
        };
    }
    #endregion

    #region Play Vo

    /* INSPECTOR */
    public void PlayVoiceOver()
    {
        if(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked == null || Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Count == 0)
        {
            return;
        }

        // Uses _voIndex as left by ChangeVoiceOver, which keeps it within the list.
        VoiceOverContainer voContainer = CreateVoiceOverContainer(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked[_voIndex]);
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLogViaSoundTest(voContainer);
        Player_Manager.Instance.Common.MenuManager.ToggleSubtitles(true);
    }

    /* INSPECTOR */
    public void StopVoiceOver()
    {
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
    }
    #endregion

    #region Music

    /* INSPECTOR */
    public void ChangeMusic(int direction)
    {
        if (MusicPath == null)
            return;

        /* Mega Change */
        if (Input.GetKey(KeyCode.LeftControl))
            direction *= 10;

        if(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked == null || Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked.Count == 0)
        {
            MusicPath.text = NOTHING_UNLOCKED;
            MusicCount.text = "";
            return;
        }

        _musicIndex += direction;

        if (_musicIndex >= Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked.Count)
            _musicIndex = Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked.Count - 1;
        else if (_musicIndex < 0)
            _musicIndex = 0;

        string musicPath = GetJukeboxDisplayName(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked[_musicIndex]);
        MusicPath.text = musicPath.ToUpper();
        MusicCount.text = $"({_musicIndex + 1} / {Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked.Count})";
    }

    /* INSPECTOR */
    public void PlayMusic()
    {
        // Raised with false when music starts, before the unlocked check; OnDisable raises it with
        // true.
        if(OnSoundTest != null)
            OnSoundTest(false);

        if(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked == null || Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked.Count == 0)
        {
            return;
        }

        // IMMEDIATE stops the current music without a fade-out before the selected track starts.
        Player_Manager.Instance.Common.MusicManager.StopMusic(FMOD.Studio.STOP_MODE.IMMEDIATE);

        Player_Manager.Instance.Common.MusicManager.PlayMusic(Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.MusicUnlocked[_musicIndex], false);
    }

    /* INSPECTOR */
    public void StopMusic()
    {
        Player_Manager.Instance.Common.MusicManager.StopMusic(STOP_MODE.IMMEDIATE);
    }
    #endregion
}
