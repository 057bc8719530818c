/*
 * Drives a keyboard-operated test screen for voice-over playback on top of SoundTestManager. Each
 * Update reads the shared AudioLogManager through Player_Manager to fill timer, length, line and
 * letter-count labels, then handles keys that play, pause, stop, step through or paste a
 * voice-over path. Play, pause and stop go through AudioLogPlayer and then reload the subtitle
 * file, so edited subtitles and their last-modified time show up without a restart. Pausing
 * records stopwatch laps into three text columns, and notes are stamped with the playback time.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs after scripts with the default order of zero in each Unity update phase.
/// </summary>
[DefaultExecutionOrder(10)]
public class AudioLogPlaybackJukeBoxTester : SoundTestManager
{
	public KeyCode PlayKey = KeyCode.Z;
	public KeyCode PauseKey = KeyCode.X;
	public KeyCode StopKey = KeyCode.C;
	public KeyCode NextPath = KeyCode.M;
	public KeyCode PrevPath = KeyCode.B;
	public KeyCode ExitKey = KeyCode.Escape;

	public KeyCode AddNoteKey = KeyCode.L;
	public KeyCode ClearNotesKey = KeyCode.K;
	public KeyCode CopyToClipboardKey = KeyCode.N;
	public KeyCode PastePathFromClipboardKey = KeyCode.R;

	public Text CurrentPlaybackTimer;
	public Text CurrentAudioLength;
	public Text CurrentLineOffsetTimer;
	public Text CurrentLineLength;
	public Text CurrentLineName;
	public Text NumberOfCharacters;

	public Text TimeDelayBetweenLines;
	public Text PlayButtonText;
	public Text PauseButtonText;
	public Text StopButtonText;
	public Text NextButtonText;
	public Text PrevButtonText;
	public Text NotesText;
	public Text LastModifiedText;
	public Text CopyToClipboardText;
	public Text PastePathFromClipboardText;
	public Text StopWatchRounds1;
	public Text StopWatchRounds2;
	public Text StopWatchRounds3;

	private int _currentRound = 1;
	/// <summary>
	/// Laps per column: laps 1 to 20 fill the first column, 21 to 40 the second, and the rest the
	/// third.
	/// </summary>
	private readonly int NUMBER_OF_STOPWATCH_LINES_PER_TEXT = 20;

	/// <summary>
	/// Cleared for 0.1 s after each pause-menu event, so Update skips labels and keys in that
	/// window.
	/// </summary>
	private bool _updatePlaybackTimers = true;
	/// <summary>
	/// Seconds spent in the Playing state; set back to zero in any other state, which holds back
	/// label updates.
	/// </summary>
	private float _playedTimer;
	private readonly bool STOP_IF_TOO_MANY_CHARACTERS_IN_LINE = false;
	private float _previousRoundTime;
	/// <summary>
	/// Non-empty while a pasted path is active, and then it takes precedence over the list
	/// selection when playing.
	/// </summary>
	private string _pathFromClipboard = "";

	/// <summary>
	/// Empty while nothing real is loaded (NullableAudioLog); otherwise seconds with one decimal,
	/// e.g. 12.34 shows as 12.3.
	/// </summary>
	private string GetPlaybackTimer
	{
		get
		{
			if (Player_Manager.Instance.Common.AudioLogManager == null)
				return "";
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog is NullableAudioLog)
				return "";
			return (Player_Manager.Instance.Common.AudioLogManager.CurrentTimeSeconds).ToString("N1");
		}
	}

	private string GetCurrentAudioLength
	{
		get
		{
			if (Player_Manager.Instance.Common.AudioLogManager == null)
				return "";
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog is NullableAudioLog)
				return "";
			// Milliseconds to seconds with a leading slash, e.g. 65400 gives "/ 65.4".
			return string.Format("/ {0}", (Convert.ToSingle(Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLength) / 1000f).ToString("N1"));
		}
	}

	private string GetCurrentLineDuration
	{
		get
		{
			if (Player_Manager.Instance.Common.AudioLogManager == null)
				return "";
			// CurrentLine is checked before the NullableAudioLog test, so a missing line also
			// gives an empty label.
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine == null)
				return "";
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog is NullableAudioLog)
				return "";
			return string.Format("/ {0}", Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine.Duration.ToString("N1"));
		}
	}

	private string GetCurrentLineOffsetTimer
	{
		get
		{
			if (Player_Manager.Instance.Common.AudioLogManager == null)
				return "";
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog is NullableAudioLog)
				return "";
			return Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.OffsetTimer.ToString("N1");
		}
	}

	private string GetCurrentLineName
	{
		get
		{
			if (Player_Manager.Instance.Common.AudioLogManager == null)
				return "";
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine == null)
				return "";
			if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog is NullableAudioLog)
				return "";
			return string.Format("{0}", Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine.Name);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		MenuManager.OnPauseMenu += GamePaused;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		MenuManager.OnPauseMenu -= GamePaused;
	}

	/// <summary>
	/// Opening and closing the menu are handled the same way.
	/// </summary>
	private void GamePaused(bool inPauseMenu)
	{
		StartCoroutine(GamePauseDelay());
	}

	IEnumerator GamePauseDelay()
	{
		_updatePlaybackTimers = false;
		yield return new WaitForSeconds(0.1f);
		_updatePlaybackTimers = true;
	}

	/// <summary>
	/// Loads subtitles and selects the current voice-over before SetUITexts appends key hints to
	/// the button labels; calling SetUITexts a second time would append the hints again.
	/// </summary>
	void Start()
	{
		_showProperDisplayName = false;
		RefreshCurrentVoiceAndSubtitleNames();
		ResetStopWatchRounds();
		SetUITexts();
	}

	private void SetUITexts()
	{
		TimeDelayBetweenLines.text = string.Format("Automatic delay between lines:  {0}s", AudioLog.DELAY_BETWEEN_LINES);
		PlayButtonText.text += string.Format("\n[{0}]", PlayKey);
		PauseButtonText.text += string.Format("\n[{0}]", PauseKey);
		StopButtonText.text += string.Format("\n[{0}]", StopKey);
		NextButtonText.text += string.Format("\n[{0}]", NextPath);
		PrevButtonText.text += string.Format("\n[{0}]", PrevPath);
		CopyToClipboardText.text += string.Format("\n[{0}]", CopyToClipboardKey);
		PastePathFromClipboardText.text += string.Format("\n[{0}]", PastePathFromClipboardKey);
		ClearNotes();
	}

	void Update()
	{
		MenuManager.SetCursor(true);
		// Both checks also skip the key handling, so a key pressed while paused or within 0.1 s of
		// a pause toggle is lost.
		if (MenuManager.GameIsPaused)
			return;
		if (!_updatePlaybackTimers)
			return;
		UpdatePlaybackTimer();
		PlaybackKeyboardControls();
	}

	private void PlaybackKeyboardControls()
	{
		if (Input.GetKeyDown(PlayKey))
		{
			PlayButton();
		}
		if(Input.GetKeyDown(StopKey))
		{
			StopButton();
		}
		if(Input.GetKeyDown(PauseKey))
		{
			PauseButton();
		}
		if(Input.GetKeyDown(NextPath))
		{
			ChangeMyVoiceOver(1);
		}
		if(Input.GetKeyDown(PrevPath))
		{
			ChangeMyVoiceOver(-1);
		}
		if (Input.GetKeyDown(AddNoteKey))
		{
			AddNote();
		}
		if (Input.GetKeyDown(ClearNotesKey))
		{
			ClearNotes();
		}
		if (Input.GetKeyDown(CopyToClipboardKey))
		{
			CopyPathToClipboard();
		}
		if (Input.GetKeyDown(PastePathFromClipboardKey))
		{
			PasteFromClipboard();
		}

		// Application.Quit has no effect inside the Unity editor.
		if (Input.GetKeyDown(ExitKey))
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Stepping through the list drops any pasted path so playback returns to the selected entry.
	/// </summary>
	public void ChangeMyVoiceOver(int direction)
	{
		_pathFromClipboard = "";
		ChangeVoiceOver(direction);
	}

	public void PasteFromClipboard()
	{
		// The refresh runs before the pasted path is stored, so ChangeVoiceOver(0) can still run
		// for the previous selection before the pasted text is written to the label.
		RefreshCurrentVoiceAndSubtitleNames();
		_pathFromClipboard = GUIUtility.systemCopyBuffer;
		VoiceOverPath.text = _pathFromClipboard;
	}

	/// <summary>
	/// Builds a container from the pasted path and plays it through the sound-test route, which
	/// stops all other logs first, then turns subtitles on.
	/// </summary>
	private void PlayFromClipboard()
	{
		VoiceOverPath.text = _pathFromClipboard;
		var vo = CreateVoiceOverContainer(_pathFromClipboard);
		Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLogViaSoundTest(vo);
		Player_Manager.Instance.Common.MenuManager.ToggleSubtitles(true);
	}

	private void AddNote()
	{
		// Stamps the current playback time, or empty brackets when nothing is loaded.
		NotesText.text += "\n[" + GetPlaybackTimer + "]";
	}

	private void ClearNotes()
	{
		NotesText.text = string.Format("Clear notes: [{0}]; Add notes: [{1}]", ClearNotesKey, AddNoteKey);
	}

	private void UpdatePlaybackTimer()
	{
		
		// During Paused this timer is zero, so the 0.1 s test below fails and the labels keep the
		// values shown just before pausing; after a start they fill in once 0.1 s of playback has
		// passed.
		if (Player_Manager.Instance.Common.AudioLogManager.CurrentPlayStatus
			== AudioLogManager.PlayingStatus.Playing)
			_playedTimer += Time.deltaTime;
		else
		{
			_playedTimer = 0;
		}
		
		switch (Player_Manager.Instance.Common.AudioLogManager.CurrentPlayStatus)
		{
			case AudioLogManager.PlayingStatus.Stopped:
				CurrentPlaybackTimer.text = "";
				CurrentAudioLength.text = "";
				CurrentLineLength.text = "";
				CurrentLineOffsetTimer.text = "";
				CurrentLineName.text = "";
				break;
			case AudioLogManager.PlayingStatus.Playing:
			case AudioLogManager.PlayingStatus.Paused:
				if (_playedTimer > 0.1f)
				{
					CurrentPlaybackTimer.text = GetPlaybackTimer;
					CurrentAudioLength.text = GetCurrentAudioLength;
					CurrentLineLength.text = GetCurrentLineDuration;
					CurrentLineOffsetTimer.text = GetCurrentLineOffsetTimer;
					CurrentLineName.text = GetCurrentLineName;
					CheckIfTooManyLettersInCurrentSubtitleLine();
				}
				break;
		}
	}

	private void CheckIfTooManyLettersInCurrentSubtitleLine()
	{
		if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog is NullableAudioLog)
			return;
		if (Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine == null)
			return;
		// Counts characters without spaces: "Hi there" counts 7.
		int lettersInLine = Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine.Text.Replace(" ", string.Empty).Length;
		NumberOfCharacters.text = string.Format("Letters: {0}\n(recommended: < {1})", lettersInLine, AudioLog.MAX_NUMBER_OF_CHARACTERS_IN_LINE);
		// Red from the recommended maximum upward, so a line exactly at the maximum is red, while
		// the error and stop below need strictly more than the maximum.
		NumberOfCharacters.color = lettersInLine < AudioLog.MAX_NUMBER_OF_CHARACTERS_IN_LINE ? Color.white : Color.red;
		if (STOP_IF_TOO_MANY_CHARACTERS_IN_LINE && lettersInLine > AudioLog.MAX_NUMBER_OF_CHARACTERS_IN_LINE)
		{
			Debug.LogError(
				string.Format("There are [{0}] characters in line [{1}] in log [{2}]. It is recommended that subtitles have [{3}] or less characters!",
					lettersInLine, Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.CurrentLine.Name,
					Player_Manager.Instance.Common.AudioLogManager.CurrentAudioLog.Name,
					AudioLog.MAX_NUMBER_OF_CHARACTERS_IN_LINE));
			StopButton();
		}

	}

	/// <summary>
	/// ReloadSubtitlesFromXmlFile replaces the manager's SubtitleContainer, and its name list is
	/// rebuilt here; the selection is refreshed only when no pasted path is active, so a pasted
	/// path stays on screen.
	/// </summary>
	public void RefreshCurrentVoiceAndSubtitleNames()
	{
		Player_Manager.Instance.Common.AudioLogManager.ReloadSubtitlesFromXmlFile();
		Player_Manager.Instance.Common.AudioLogManager.SubtitleContainer.CreateListOfSubtitleNames();
		SetLastModifiedTime();
		if (_pathFromClipboard == "")
			ChangeVoiceOver(0);
	}

	private void SetLastModifiedTime()
	{
		DateTime lastModified = Player_Manager.Instance.Common.AudioLogManager.GetLatestModifiedTimeForSubtitleFile();
		// A missing file gives DateTime.MinValue, which shows as midnight.
		LastModifiedText.text = "Subtitle last updated: " + lastModified.ToLongTimeString();
	}

	public void CopyPathToClipboard()
	{
		GUIUtility.systemCopyBuffer = VoiceOverPath.text;
	}

	/// <summary>
	/// After playback starts, the subtitle file is reloaded and laps restart from 1.
	/// </summary>
	public void PlayButton()
	{
		if (_pathFromClipboard != "")
		{
			PlayFromClipboard();
		}
		else
			PlayVoiceOver();
		RefreshCurrentVoiceAndSubtitleNames();
		ResetStopWatchRounds();
	}

	/// <summary>
	/// Each press records a lap, both when pausing and when resuming, since PauseLog toggles.
	/// </summary>
	public void PauseButton()
	{
		Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PauseCurrentAudioLog();
		NewStopWatchRound();
		RefreshCurrentVoiceAndSubtitleNames();
	}

	public void StopButton()
	{
		StopVoiceOver();
		RefreshCurrentVoiceAndSubtitleNames();
		ResetStopWatchRounds();
	}

	private void NewStopWatchRound()
	{
		// Lap length is the time since the previous lap: laps taken at 3.2 s and 7.5 s show 3.2
		// and 4.3.
		float roundTime = Player_Manager.Instance.Common.AudioLogManager.CurrentTimeSeconds - _previousRoundTime;
		string roundInfo = string.Format("{0} - {1} {2}\n", _currentRound, roundTime.ToString("N1"),
			GetCurrentLineName);
		_previousRoundTime = Player_Manager.Instance.Common.AudioLogManager.CurrentTimeSeconds;
		if (_currentRound <= NUMBER_OF_STOPWATCH_LINES_PER_TEXT)
		{
			StopWatchRounds1.text += roundInfo;
		}
		else if (_currentRound <= NUMBER_OF_STOPWATCH_LINES_PER_TEXT * 2)
		{
			StopWatchRounds2.text += roundInfo;
		}
		else
		{
			StopWatchRounds3.text += roundInfo;
		}
		_currentRound += 1;
	}

	private void ResetStopWatchRounds()
	{
		StopWatchRounds1.text = "";
		StopWatchRounds2.text = "";
		StopWatchRounds3.text = "";
		_currentRound = 1;
		// Lap times are measured from zero again.
		_previousRoundTime = 0;
	}
}
