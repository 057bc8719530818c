/*
 * Plays voice-over clips one at a time from a queue and shows their timed subtitle text on a
 * shared UI text and letterbox. PlayLog either starts a clip at once when stopped or appends it to
 * VoiceOverQueue, whose first entry is the clip that is playing. StopLog removes that entry, and
 * Update starts the next entry once its WaitDelay has passed. Subtitles come from an XML file
 * chosen by the subtitle language setting and are reloaded when that setting changes. Pause menu,
 * death, scene loading and trailer-mode events act on the same queue through handlers subscribed
 * in OnEnable, and static events report begin, per-frame progress and stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using FMOD.Studio;
using TMPro;

public class AudioLogManager : MonoBehaviour
{
	public TMP_FontAsset DefaultSubtitleFont;
	public TMP_FontAsset DyslexicSubtitleFont;
	TextMeshProUGUI _subtitleUiText;
	Image _subtitleUiLetterbox;
	private int _currentAudioLogVoiceEventIndex;

	/// <summary>
	/// Listeners receive the playback time in seconds, the log, and the clip length in seconds
	/// (CurrentAudioLength divided by 1000).
	/// </summary>
	public delegate void AudioLogTimer(float currentTime, AudioLog audioLog, float audioLogDuration);

	/// <summary>
	/// Static, so listeners subscribe without a reference to the manager; OnAudioLogPlaying fires
	/// once per Update while Playing.
	/// </summary>
	public static event AudioLogTimer OnAudioLogPlaying;

	public static event AudioLogTimer OnAudioLogBegin;

	public static event AudioLogTimer OnAudioLogStop;

	public AudioLogController PrimaryAudioLogController;

	/// <summary>
	/// Index 0 is the clip playing or the next to play; StopLog removes it so the rest move up. It
	/// is created in Initialize and is null before that runs.
	/// </summary>
	public List<VoiceOverContainer> VoiceOverQueue { get; private set; }

	#region Private Members

	private int _currentAudioLogSubtitleEventIndex;
	/// <summary>
	/// Seconds accumulated while Stopped, compared with the front entry's WaitDelay; reset to zero
	/// whenever a clip starts or stops.
	/// </summary>
	private float _queueWaitTimer;
	/// <summary>
	/// Remembered so GetLatestModifiedTimeForSubtitleFile checks the same file that was loaded.
	/// </summary>
	private string _currentSubtitlePath;
	/// <summary>
	/// UpdateAudioLog does nothing until this is set; Start and PlayLog both run Initialize lazily,
	/// whichever comes first.
	/// </summary>
	private bool _audioLogManagerHasBeenInitialized;

	#endregion
	#region Enums

	public enum PlayingStatus
	{
		Stopped,
		Playing,
		Paused
	}

	#endregion

	#region Properties

	public PlayingStatus CurrentPlayStatus { get; private set; }

	public int CurrentAudioLength { get; private set; }

	public AudioLog CurrentAudioLog { get; private set; }

	/// <summary>
	/// Controller position in milliseconds turned into seconds, e.g. 2500 ms gives 2.5.
	/// </summary>
	public float CurrentTimeSeconds {
		get { return Convert.ToSingle(PrimaryAudioLogController.GetCurrentTimeLinePositionInMilliseconds) / 1000; }
	}

	/// <summary>
	/// Clip length minus current position, in seconds; e.g. a 10000 ms clip at 2500 ms gives 7.5.
	/// </summary>
	public float RemainingTimeSeconds {
		get
		{
			return Convert.ToSingle(PrimaryAudioLogController.GetLengthOfCurrentClipInMilliseconds - PrimaryAudioLogController.GetCurrentTimeLinePositionInMilliseconds) / 1000;
		}
	}

	public string GetSubtitlePath
	{
		get
		{
			// The saved SubtitleLanguage setting indexes SUBTITLE_LANGUAGE_VALUES to pick the file
			// name under the streaming assets subtitle folder.
			return Path.Combine(BuildManager.STREAMING_ASSET_DATA_FOLDER, BuildManager.SUBTITLE_SUB_FOLDER, GameSettingsData.SUBTITLE_LANGUAGE_VALUES[Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.SubtitleLanguage]);
		}
	}

	[SerializeField] public SubtitleContainer SubtitleContainer;

	#endregion

	#region Get Subtitle Events

	public string GetSpecificSubtitleEvent(int index) { return SubtitleContainer.AllSubtitleNames[index]; }

	/// <summary>
	/// Returns the name at the current index, then advances the index, clamped to the last entry:
	/// with three names, successive reads give entries 0, 1, 2, 2, because the index stops at 2.
	/// </summary>
	public string GetNextSubtitleEventName
	{
		get
		{
			int index = _currentAudioLogSubtitleEventIndex;
			_currentAudioLogSubtitleEventIndex++;
			if (_currentAudioLogSubtitleEventIndex >= SubtitleContainer.AllSubtitleNames.Count)
				_currentAudioLogSubtitleEventIndex = SubtitleContainer.AllSubtitleNames.Count - 1;
			// With an empty list Count - 1 is -1, so this puts the index back to zero.
			if (_currentAudioLogSubtitleEventIndex <= -1)
				_currentAudioLogSubtitleEventIndex = 0;
			return SubtitleContainer.AllSubtitleNames[index];
		}
	}

	#endregion

	#region Finding Game Objects

	void FindSubtitleObjects()
	{
		_subtitleUiLetterbox = Player_Manager.Instance.Common.MenuManager.SubtitleBackground;
		_subtitleUiText = Player_Manager.Instance.Common.MenuManager.SubtitleText;
	}

	#endregion

	#region Initialization

	// Use this for initialization
	void Start()
	{
		// PlayLog may already have run Initialize before Start, and this guard keeps a second run
		// from replacing the queue.
		if (!_audioLogManagerHasBeenInitialized)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Order matters: the queue and CurrentAudioLog must exist before StopLog, which reads
	/// VoiceOverQueue.Count and passes CurrentAudioLog to OnAudioLogStop listeners, and StopLog
	/// hides the subtitle UI found just before.
	/// </summary>
	private void Initialize()
	{
		CurrentPlayStatus = PlayingStatus.Stopped;

		VoiceOverQueue = new List<VoiceOverContainer>();
		FindSubtitleObjects();
		ReloadSubtitlesFromXmlFile();

		CurrentAudioLog = new AudioLog();
		StopLog();
		// As a child of the player body this object moves with the player; skipped when no
		// Player_Manager instance exists.
		SetPlayerParent();

		_audioLogManagerHasBeenInitialized = true;
	}

	private void OnEnable()
	{
		MenuManager.OnPauseMenu += PauseMenuEvent;
		// These events use the bool overload of ClearQueue, which clears only when the flag is
		// true.
		GameplayChanger.OnLoadingSceneManuallyFromList += ClearQueue;
		Player_Behavior_Respawn.OnDying += StopAllLogsOnDeath;
		LocalizationManager.OnSubtitleLanguageChange += ReloadSubtitlesFromXmlFile;

		BuildManager.OnTrailerModeChanged += ClearQueue;
		LocalizationManager.OnFontChanged += ChangeSubtitleFont;
	}


	private void OnDisable()
	{
		MenuManager.OnPauseMenu -= PauseMenuEvent;
		GameplayChanger.OnLoadingSceneManuallyFromList -= ClearQueue;
		Player_Behavior_Respawn.OnDying -= StopAllLogsOnDeath;
		LocalizationManager.OnSubtitleLanguageChange -= ReloadSubtitlesFromXmlFile;

		BuildManager.OnTrailerModeChanged -= ClearQueue;
		LocalizationManager.OnFontChanged -= ChangeSubtitleFont;
	}

	private void SetPlayerParent()
	{
		if (Player_Manager.Instance != null)
		{
			transform.parent = Player_Manager.Instance.Common.PlayerBodyTransform;
		}
	}
	#endregion


	#region load XML file with subtitles
	
	/// <summary>
	/// Reads the whole file for the current language into a new SubtitleContainer and rebuilds its
	/// name list. If the file is missing it logs an error, asks LocalizationManager to switch to
	/// language index 0 and returns, leaving the existing SubtitleContainer in place.
	/// </summary>
	public void ReloadSubtitlesFromXmlFile()
    {
	    string data = "";
	    string subtitlePath = GetSubtitlePath;
	    _currentSubtitlePath = subtitlePath;
	    
		if (!File.Exists(_currentSubtitlePath))
        {
            CustomDebug.LogError("ERROR. Could not load subtitles " + _currentSubtitlePath + ". Using English as default.", DebugType.SettingMenus);
            Player_Manager.Instance.Common.MenuManager.LocalizationManager.ChangeSubtitleLanguage(0);
            return;
		}
		if (File.Exists(_currentSubtitlePath))
		{
			StreamReader r = File.OpenText(_currentSubtitlePath);
			data = r.ReadToEnd();
			r.Close();
        }
        else
        {
            CustomDebug.LogError("ERROR. Could not load subtitles " + _currentSubtitlePath, DebugType.SettingMenus);
        }

		SubtitleContainer = SubtitleContainer.LoadFromText(data);
		SubtitleContainer.CreateListOfSubtitleNames();

    }
	/// <summary>
	/// Gives DateTime.MinValue when no path was recorded or the file no longer exists.
	/// </summary>
	public DateTime GetLatestModifiedTimeForSubtitleFile()
    {
	    if (_currentSubtitlePath != "")
	    {
		    if (File.Exists(_currentSubtitlePath))
		    {
			    return File.GetLastWriteTime(_currentSubtitlePath);
		    }
	    }

	    return DateTime.MinValue;
    }
    #endregion

    #region Update and tick methods

    void Update()
    {
	    UpdateAudioLog();
    }

    private void UpdateAudioLog()
    {
	    // Before Initialize the UI references and the queue are not set, so the tick is skipped.
	    if (!_audioLogManagerHasBeenInitialized)
		    return;
	    switch (CurrentPlayStatus)
        {
            case PlayingStatus.Stopped:
                // While stopped the subtitle text is reset each frame and the wait timer runs;
                // once the front entry's WaitDelay is reached it is played, and AddToQueue in
                // PlayLog skips it because it is already queued, so it stays at index 0.
                _subtitleUiText.text = Line.SILENCE_STRING;

                _queueWaitTimer += Time.deltaTime;
                if (CheckIfShouldPlayNextInQueue(_queueWaitTimer))
				{
					PlayLog(VoiceOverQueue[0]);
                }
                break;
            case PlayingStatus.Playing:
                // A log that was never set up cannot supply lines, so playback ends at once.
                if (CurrentAudioLog.HasBeenInitialized()==false)
                {
                    StopLog();
                    return;
                }
                if (OnAudioLogPlaying != null)
	                OnAudioLogPlaying(CurrentTimeSeconds, CurrentAudioLog, CurrentAudioLength / 1000f);

				_subtitleUiText.text = CurrentAudioLog.DisplayAudioLogLines(CurrentTimeSeconds);

				// Logs flagged to hide subtitles keep them hidden; otherwise subtitles stay
				// visible until the time passes the clip end by DELAY_BETWEEN_LINES, so for a 10 s
				// clip they show while the current time is below 10 s plus that delay.
				if (CurrentAudioLog.DontShowSubtitlesWhilePlaying())
					DisplaySubtitles(false);
				else
					DisplaySubtitles(CurrentTimeSeconds - AudioLog.DELAY_BETWEEN_LINES< CurrentAudioLength/1000f);


				// STOPPED from the controller means the clip ended on its own; StopLog removes it
				// from the queue so the Stopped branch can start the next one after its delay.
				if (PrimaryAudioLogController.GetPlaybackState() == PLAYBACK_STATE.STOPPED)
				{
					StopLog();
				}
				break;
            case PlayingStatus.Paused:
                break;
            default:
                return;
        }
    }

    #endregion

    #region Playing Sounds
    /// <summary>
    /// Duplicates are ignored, so re-adding the front entry from the Stopped branch leaves the
    /// queue unchanged.
    /// </summary>
    private void AddToQueue(VoiceOverContainer vo)
    {
        if (!VoiceOverQueue.Contains(vo))
        {
            VoiceOverQueue.Add(vo);
        }
    }

	private void ClearQueue(bool shouldClear)
	{
		if (shouldClear)
			ClearQueue();
	}

    /// <summary>
    /// StopLog runs first so audio, subtitles and listeners are stopped before the queue is
    /// emptied.
    /// </summary>
    private void ClearQueue()
    {
	    StopLog();
        VoiceOverQueue.Clear();
    }

    /// <summary>
    /// Stopped: queue and start the front entry now. Playing: queue behind the current clip only if
    /// the new one asks to queue. Paused: resume playback, and the passed container is not queued.
    /// </summary>
    public void PlayLog(VoiceOverContainer vo)
    {
	    if (!_audioLogManagerHasBeenInitialized)
		    Initialize();

	    switch (CurrentPlayStatus)
        {
            case PlayingStatus.Playing:
	            // When the playing clip hides subtitles and the new one shows them, the clip and
	            // queue are dropped; the status is then Stopped, so the new one is queued and
	            // starts after its WaitDelay on a later Update.
	            if (VoiceOverQueue != null && VoiceOverQueue.Count > 0 &&
	                VoiceOverQueue[0].DontShowSubtitlesWhilePlaying &&
	                !vo.DontShowSubtitlesWhilePlaying)
	            {
		            StopLog();
		            ClearQueue();
	            }
	            if (vo.ShouldQueueIfOtherVoAlreadyPlaying || CurrentPlayStatus == PlayingStatus.Stopped)
		            AddToQueue(vo);
	            break;
            case PlayingStatus.Stopped:
	            AddToQueue(vo);
	            // If entries were already waiting for their WaitDelay, the front one starts now
	            // instead of vo, without finishing its delay, and vo waits behind it.
	            CurrentAudioLog = SubtitleContainer.GetAudioLog(VoiceOverQueue[0].SubtitlePath);
	            CurrentPlayStatus = PlayingStatus.Playing;
	            PrimaryAudioLogController.PlayAudio(VoiceOverQueue[0]);
	            _queueWaitTimer = 0;
	            // Runs after PlayAudio so CurrentTimeSeconds is read from the newly started clip.
	            CurrentAudioLog.InitializeAudioLog(CurrentTimeSeconds, VoiceOverQueue[0]);
	            // Read from the controller after the new clip is loaded, in milliseconds.
	            CurrentAudioLength = PrimaryAudioLogController.GetLengthOfCurrentClipInMilliseconds;
	            if (OnAudioLogBegin != null)
	            {
		            OnAudioLogBegin(CurrentTimeSeconds, CurrentAudioLog, CurrentAudioLength / 1000f);
	            }
	            break;
            case PlayingStatus.Paused:
	            CurrentPlayStatus = PlayingStatus.Playing;
	            PrimaryAudioLogController.PauseAudio(false);
	            break;
        }

    }

    /// <summary>
    /// The subtitles setting and trailer mode can force hiding; without a Player_Manager only the
    /// requested value counts. SetActive is called only on a change, the letterbox follows the
    /// text, and hidden text is reset to the silence string.
    /// </summary>
    public void DisplaySubtitles(bool active)
    {
	    if (Player_Manager.Instance != null)
	    {
		    if (!Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ShowSubtitles || BuildManager.TrailerMode)
		    {
			    active = false;
		    }
	    }

	    if (_subtitleUiText != null)
	    {
		    if (_subtitleUiText.gameObject.activeSelf != active)
		    {
			    _subtitleUiText.gameObject.SetActive(active);
		    }
		    if (_subtitleUiLetterbox.gameObject.activeSelf != active)
		    {
			    _subtitleUiLetterbox.gameObject.SetActive(active);
		    }

		    if (!active)
			    _subtitleUiText.text = Line.SILENCE_STRING;
	    }
    }

    /// <summary>
    /// Ignored while stopped, so the menu never turns a stopped manager into Paused; otherwise
    /// opening pauses and closing resumes, whatever the earlier paused state was.
    /// </summary>
    public void PauseMenuEvent(bool menuOpen)
    {
        if (CurrentPlayStatus == PlayingStatus.Stopped)
            return;
        if (menuOpen)
            CurrentPlayStatus = PlayingStatus.Paused;
        else
            CurrentPlayStatus = PlayingStatus.Playing;
        PrimaryAudioLogController.PauseAudio(CurrentPlayStatus == PlayingStatus.Paused);
    }

    /// <summary>
    /// Toggles between Playing and Paused and returns the new status; when stopped it stays stopped
    /// and the controller is told to unpause.
    /// </summary>
    public AudioLogManager.PlayingStatus PauseLog()
    {
        switch (CurrentPlayStatus)
        {
            case PlayingStatus.Stopped:
                break;
            case PlayingStatus.Playing:
                CurrentPlayStatus = PlayingStatus.Paused;
                break;
            case PlayingStatus.Paused:
                CurrentPlayStatus = PlayingStatus.Playing;
                break;
        }
        PrimaryAudioLogController.PauseAudio(CurrentPlayStatus == PlayingStatus.Paused);
	    return CurrentPlayStatus;
    }

    /// <summary>
    /// After stopping and clearing, the first container starts at once through the Stopped case of
    /// PlayLog; later ones enter the Playing case and are queued only if they ask to queue or the
    /// subtitle rule there clears the queue.
    /// </summary>
    public void InterruptCurrentLogAndPlayNew(List<VoiceOverContainer> VOs)
    {
	    StopLog();
        ClearQueue();
        for (int i = 0; i < VOs.Count; i++)
        {
            PlayLog(VOs[i]);
        }
    }

    /// <summary>
    /// Only logs that should replay after death are dropped along with the queue; others keep
    /// playing through the respawn.
    /// </summary>
    private void StopAllLogsOnDeath()
    {
	    if (CurrentAudioLog != null)
	    {
		    if (CurrentAudioLog.ShouldPlayAgainAfterDeath())
		    {
			    CustomDebug.Log("Died - resetting audio log " + CurrentAudioLog.Name, DebugType.Temp);
			    ClearQueue();
		    }
	    }
    }

    /// <summary>
    /// Removes the front queue entry, which is the clip that was playing. With clearQueue true,
    /// ClearQueue calls StopLog again without the flag and then empties the queue.
    /// </summary>
    public void StopLog(bool clearQueue = false)
    {
        CurrentPlayStatus = PlayingStatus.Stopped;
        PrimaryAudioLogController.StopAudio();
        if (OnAudioLogStop != null)
            OnAudioLogStop(CurrentTimeSeconds, CurrentAudioLog, CurrentAudioLength /1000f);
        DisplaySubtitles(false);
        if (VoiceOverQueue.Count > 0)
            VoiceOverQueue.RemoveAt(0);
        if (clearQueue)
            ClearQueue();
		_queueWaitTimer = 0;
    }

    #region PlayKeeping things moving

    /// <summary>
    /// Example: with WaitDelay 0.5 at 60 frames per second, the next clip starts about 30 frames
    /// after stopping, on the first frame the timer reaches 0.5.
    /// </summary>
    private bool CheckIfShouldPlayNextInQueue(float time)
    {
        if (VoiceOverQueue.Count > 0)
        {
            if (time >= VoiceOverQueue[0].WaitDelay)
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region ChangeFont
    /// <summary>
    /// The font event can arrive before Initialize, so the UI text is looked up first if it hasn't
    /// been found yet.
    /// </summary>
    private void ChangeSubtitleFont()
    {
	    if (_subtitleUiText == null)
		    FindSubtitleObjects();
	    if (Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.UseDyslexicFont)
	    {
		    _subtitleUiText.font = DyslexicSubtitleFont;
	    }
	    else
	    {
		    _subtitleUiText.font = DefaultSubtitleFont;
	    }
    } 
    #endregion

    #endregion
}
