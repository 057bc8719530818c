/*
 * Plays the FMOD voice events in list order, one per call. A call does nothing when voice-over
 * audio is off or the list is used up. An empty entry is never passed, so later entries never
 * play.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

public class VoiceOverController : MonoBehaviour
{
	[EventRef]
	public List<string> VoiceEvents;

	private int _currentVoiceEventNum = 0;

	public void PlayNextAudioLog()
	{
		if (!BuildManager.UseVoiceOverAudio)
		{
			return;
		}
		if (_currentVoiceEventNum >= VoiceEvents.Count)
		{
			return;
		}
		if (VoiceEvents[_currentVoiceEventNum] == "")
		{
			return;
		}
		FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(VoiceEvents[_currentVoiceEventNum]);
		instance.start();
		instance.release();

		_currentVoiceEventNum++;
	}
}
