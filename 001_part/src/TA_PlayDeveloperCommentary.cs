/*
 * Plays a level's developer commentary clip through the shared audio log player, and shows its
 * title, playback time and developer names in menu text fields. PlayAudioLog stops other logs,
 * starts this clip and keeps the object alive across scene loads. Playback ends when the manager
 * reports that this path stopped, when the object is toggled off while playing, or when a scene or
 * title load destroys it. A static flag tracks whether any commentary is playing, and a static
 * list holds the instances.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TA_PlayDeveloperCommentary : TA_PlayTowerSpeak
{
	public string DeveloperVoicePath = Line.SILENCE_STRING;
	public string LevelName = Line.SILENCE_STRING;
	public Animator MyAnimator;
	public List<string> DeveloperNames;

	public static bool CURRENTLY_PLAYING_DEVELOPER_COMMENTARY = false;
	public static List<TA_PlayDeveloperCommentary> DeveloperCommentaries = new List<TA_PlayDeveloperCommentary>();

	private bool _hasStartedPlaying;

	protected override void SetDefaultDelay()
	{

	}

	private void Start()
	{
		gameObject.name = gameObject.name + "_" + LevelName;
		ToggleMe(DeveloperCommentaryManager.DeveloperCommentaryEnabled);
	}

	/// <summary>
	/// Once playback has started, enabling does nothing, and disabling stops playback only while
	/// the flag is set. Before playback starts, the object and its animator are shown or hidden.
	/// </summary>
	public void ToggleMe(bool enable)
	{
		if (_hasStartedPlaying && enable)
		{
			return;
		}
		if (CURRENTLY_PLAYING_DEVELOPER_COMMENTARY && _hasStartedPlaying && !enable)
		{
			StopMe();
			Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
			return;
		}
		if (!_hasStartedPlaying)
		{
			gameObject.SetActive(enable);
			MyAnimator.gameObject.SetActive(enable);
		}
	}

	private void OnEnable()
	{
		if (!DeveloperCommentaries.Contains(this))
		{
			DeveloperCommentaries.Add(this);
		}
		// These handlers are removed in OnDisable. The list entry is removed only in OnDestroy, so
		// disabled instances stay listed.
		AudioLogManager.OnAudioLogStop += AudioLogManager_OnAudioLogStop;
		AudioLogManager.OnAudioLogPlaying += SetPlaybackText;
		GameplayChanger.OnLoadingSceneManuallyFromList += ReloadingScene;
		GameplayChanger.OnLoadingTitleScreen += ReloadingScene;
	}
	
	private void OnDisable()
	{
		AudioLogManager.OnAudioLogStop -= AudioLogManager_OnAudioLogStop;
		AudioLogManager.OnAudioLogPlaying -= SetPlaybackText;
		GameplayChanger.OnLoadingSceneManuallyFromList -= ReloadingScene;
		GameplayChanger.OnLoadingTitleScreen -= ReloadingScene;
	}
	
	private void ReloadingScene()
	{
		StaticHelperClass.RemoveDontDestroyOnLoad(gameObject);
		StopMe();
		Destroy(gameObject);
	}
	
	private void StopMe()
	{
		StaticHelperClass.RemoveDontDestroyOnLoad(gameObject);
		CURRENTLY_PLAYING_DEVELOPER_COMMENTARY = false;
		ResetCanvas();
		// The flag was cleared just above, so this call does not re-enter StopMe. After playback
		// has started, it changes nothing.
		ToggleMe(false);
	}
	
	private void OnDestroy()
	{
		if (DeveloperCommentaries.Contains(this))
		{
			DeveloperCommentaries.Remove(this);
		}
	}

	private void AudioLogManager_OnAudioLogStop(float currentTime, AudioLog audioLog, float audioLogDuration)
	{
		// Reacts only when this instance's own path stops, and only after it has started playing.
		if (_hasStartedPlaying && audioLog.CurrentVoiceOverPath == DeveloperVoicePath)
		{
			StopMe();
		}
	}

	protected override void PlayAudioLog()
	{
		if (DeveloperVoicePath == Line.SILENCE_STRING)
		{
			return;
		}

		Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
		VoiceOverContainer container = CreateVoiceOverContainer(DeveloperVoicePath);
		container.ShouldNotUnlockForJukebox = true;
		container.DontShowSubtitlesWhilePlaying = true;
		container.WaitDelay = 0.0f;
		Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlayDeveloperCommentary(container);
		CURRENTLY_PLAYING_DEVELOPER_COMMENTARY = true;
		MyAnimator.speed = 3;
		MyAnimator.gameObject.SetActive(false);

		ResetCanvas();
		SetDeveloperText();
		_hasStartedPlaying = true;
		// The object now survives scene loads. StopMe and ReloadingScene undo this.
		StaticHelperClass.SetDontDestroyOnLoad(gameObject);
	}

	private void ResetCanvas()
	{
		Player_Manager.Instance.Common.MenuManager.DeveloperCommentaryLogName.text = Line.SILENCE_STRING;
		Player_Manager.Instance.Common.MenuManager.DeveloperCommentaryDeveloperNames.text = Line.SILENCE_STRING;
	}

	private void SetPlaybackText(float currentTime, AudioLog audioLog, float audioLogDuration)
	{
		if (!CURRENTLY_PLAYING_DEVELOPER_COMMENTARY)
		{
			return;
		}
		if (audioLog.CurrentVoiceOverPath != DeveloperVoicePath)
		{
			return;
		}
		// Current time is clamped to the duration. For example, 65 of 200 seconds shows "1:05 /
		// 3:20" under the quoted level name.
		Player_Manager.Instance.Common.MenuManager.DeveloperCommentaryLogName.text = "\"" + LevelName + "\"" + "\n" + System.TimeSpan.FromSeconds(Mathf.Min(currentTime, audioLogDuration)).ToString(@"m\:ss") + " / " + System.TimeSpan.FromSeconds(audioLogDuration).ToString(@"m\:ss");
	}

	private void SetDeveloperText()
	{
		string developerText = Line.SILENCE_STRING;
		// Each name goes on its own line, with a trailing newline.
		for (int i = 0; i < DeveloperNames.Count; i++)
		{
			developerText += DeveloperNames[i] + "\n";
		}
		Player_Manager.Instance.Common.MenuManager.DeveloperCommentaryDeveloperNames.text = developerText;
	}
}
