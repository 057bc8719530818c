/*
 * Plays one music event at a time, ducks it with a lowpass event and pauses the effect buses while
 * the pause menu is open, and mutes the music bus in trailer mode. Music started through PlayMusic
 * can also unlock a jukebox entry in the save data, read from a string user property on the FMOD
 * event. Awake creates the lowpass instance and finds or spawns the AudioLogManager. OnEnable and
 * OnDisable attach and detach the event handlers.
 */
using System;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour
{
    public EventInstance MusicEventInstance { get; private set; }
    private EventInstance _soundEventLowpass;
    [EventRef] public string LowpassEventString = "";

    public GameObject AudioLogManagerPrefab;
    private AudioLogManager _audioLogManager;
    public AudioLogPlayer AudioLogPlayer;

    public string CurrentMusic;

    void OnEnable()
    {
        MenuManager.OnPauseMenu += DuckTheMusic;
        MenuManager.OnPauseMenu += PauseEffectBus;
        SoundTestManager.OnSoundTest += DuckTheMusic;
        BuildManager.OnTrailerModeChanged += MuteMusic;
        GameplayChanger.OnLoadingSceneManuallyFromList +=
            StopMusic;
    }

    void OnDisable()
    {
        MenuManager.OnPauseMenu -= DuckTheMusic;
        MenuManager.OnPauseMenu -= PauseEffectBus;
        SoundTestManager.OnSoundTest -= DuckTheMusic;
        BuildManager.OnTrailerModeChanged -= MuteMusic;
        GameplayChanger.OnLoadingSceneManuallyFromList -=
            StopMusic;
    }

    void Awake()
    {
        InitializeLowPass();
        InstantiateAudioLogManager();
    }

    public void PlayMusic(string path, bool unlockMusic = true)
    {
        // CurrentMusic stops the track already playing from being restarted. StopMusic clears it
        // so the same path can play again.
        if (CurrentMusic == path)
        {
            CustomDebug.Log("Trying to play same music twice " + path, DebugType.Audio, this);
            return;
        }

        // The old track is allowed to fade out rather than being cut off.
        if (MusicEventInstance.isValid())
            MusicEventInstance.stop(STOP_MODE.ALLOWFADEOUT);

        MusicEventInstance = RuntimeManager.CreateInstance(path);
        MusicEventInstance.start();
        // Released straight after start, so FMOD destroys the instance once it stops. The handle
        // is still used for stop and isValid until then.
        MusicEventInstance.release();

        CurrentMusic = path;

        if (unlockMusic)
        {
            UnlockMusicForJukebox(MusicEventInstance);
        }
    }

    private void UnlockMusicForJukebox(EventInstance music)
    {
        EventDescription eventDescription;
        music.getDescription(out eventDescription);

        string musicUnlockPath = GetMusicUnlockPathForJukebox(eventDescription);
        if (musicUnlockPath != "")
        {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.UnlockMusic(musicUnlockPath, true);
        }
    }

    /// <summary>
    /// Returns the string value of the first user property named JB, or an empty string when there
    /// is none or it is not a string. GetJukeboxDisplayName does the same for Name.
    /// </summary>
    private static string GetMusicUnlockPathForJukebox(EventDescription eventDescription)
    {
        string keyForJukeboxMusicPath = "JB";
        int numberOfUserProperties;
        eventDescription.getUserPropertyCount(out numberOfUserProperties);
        if (numberOfUserProperties > 0)
        {
            for (int userPropertyCounter = 0; userPropertyCounter < numberOfUserProperties; userPropertyCounter++)
            {
                USER_PROPERTY UPROPERTY = new USER_PROPERTY();
                eventDescription.getUserPropertyByIndex(userPropertyCounter, out UPROPERTY);
                if ((string)UPROPERTY.name == keyForJukeboxMusicPath && UPROPERTY.type == USER_PROPERTY_TYPE.STRING)
                {
                    return UPROPERTY.stringValue();
                }
            }
        }

        return "";
    }

    public static string GetJukeboxDisplayName(EventDescription eventDescription)
    {
        string keyForJukeboxDisplayName = "Name";
        int numberOfUserProperties;
        eventDescription.getUserPropertyCount(out numberOfUserProperties);
        if (numberOfUserProperties > 0)
        {
            for (int userPropertyCounter = 0; userPropertyCounter < numberOfUserProperties; userPropertyCounter++)
            {
                USER_PROPERTY UPROPERTY = new USER_PROPERTY();
                eventDescription.getUserPropertyByIndex(userPropertyCounter, out UPROPERTY);
                if ((string)UPROPERTY.name == keyForJukeboxDisplayName && UPROPERTY.type == USER_PROPERTY_TYPE.STRING)
                {
                    return UPROPERTY.stringValue();
                }
            }
        }

        return "";
    }

    public void StopMusic(STOP_MODE stopMode)
    {
        if (MusicEventInstance.isValid())
            MusicEventInstance.stop(stopMode);

        CurrentMusic = "";
        // Also stops the lowpass duck event with a fade-out.
        DuckTheMusic(false);
    }

    /// <summary>
    /// Parameterless overload used by the manual scene-loading event. It cuts the music off
    /// immediately.
    /// </summary>
    private void StopMusic()
    {
        StopMusic(STOP_MODE.IMMEDIATE);
    }

    /// <summary>
    /// Reuses an AudioLogManager already in the scene; otherwise it instantiates the prefab and
    /// looks it up again. The result is then wrapped in a new AudioLogPlayer.
    /// </summary>
    private void InstantiateAudioLogManager()
    {
        _audioLogManager = FindObjectOfType<AudioLogManager>();
        if (_audioLogManager == null)
        {
            Instantiate(AudioLogManagerPrefab);
            _audioLogManager = FindObjectOfType<AudioLogManager>();
        }

        AudioLogPlayer = new AudioLogPlayer(_audioLogManager);
    }

    void InitializeLowPass()
    {
        // Created once here, but only started while paused, by DuckTheMusic.
        _soundEventLowpass = RuntimeManager.CreateInstance(LowpassEventString);
    }

    void DuckTheMusic(bool paused)
    {
        // On the title screen a pause does not duck, though an unpause still stops the lowpass.
        if (paused && MenuManager.IN_TITLE_SCREEN)
            return;

        if (paused && _soundEventLowpass.isValid())
            _soundEventLowpass.start();
        else if (!paused && _soundEventLowpass.isValid())
            _soundEventLowpass.stop(STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// Pauses effects and ambience only. Music keeps playing and is ducked instead.
    /// </summary>
    private void PauseEffectBus(bool paused)
    {
        Bus efxBus = RuntimeManager.GetBus("bus:/GlobalBus/Ingame/EFX");
        efxBus.setPaused(paused);
        Bus ambienceBus = RuntimeManager.GetBus("bus:/GlobalBus/Ingame/AmbientSoundScape");
        ambienceBus.setPaused(paused);
    }

    /// <summary>
    /// Stops every event routed to the given bus path with the given mode, and logs it.
    /// </summary>
    public static void StopFmodBus(string bus, STOP_MODE stopMode)
    {
        Bus targetBus = RuntimeManager.GetBus(bus);
        targetBus.stopAllEvents(stopMode);
        CustomDebug.Log("Stopping all events for bus " + bus, DebugType.Audio, null);
    }

    public void MuteMusic(bool mute)
    {
        Bus musicBus = RuntimeManager.GetBus("bus:/GlobalBus/Ingame/Music");
        // Volume 0 mutes and 1 restores full level. The event instance keeps running.
        musicBus.setVolume(mute ? 0 : 1);
    }

    /// <summary>
    /// Appends to the caller's lists across every loaded bank without clearing them first. Paths
    /// containing Music are checked first, so a path matching both substrings counts as music. A
    /// music path adds its JB value only if it has one, and a voice-over path is added only if it
    /// has a Name property.
    /// </summary>
    public static void GetAllFmodEventsInMasterBank(ref List<string> voiceOvers, ref List<string> music)
    {
        Bank[] masterBanks = new Bank[2];
        string path;
        RuntimeManager.StudioSystem.getBankList(out masterBanks);
        for (int i = 0; i < masterBanks.Length; i++)
        {
            int count = 0;
            masterBanks[i].getEventCount(out count);
            var instanceDescriptions = new EventDescription[count];
            masterBanks[i].getEventList(out instanceDescriptions);

            for (int k = 0; k < instanceDescriptions.Length; k++)
            {
                instanceDescriptions[k].getPath(out path);
                if (path.Contains("Music"))
                {
                    // A temporary instance is created only to read its description, and is
                    // released straight away.
                    EventInstance musicInstance = RuntimeManager.CreateInstance(path);
                    EventDescription musicDescription;
                    musicInstance.getDescription(out musicDescription);

                    string musicUnlockPath = GetMusicUnlockPathForJukebox(musicDescription);
                    if (musicUnlockPath != "")
                    {
                        music.Add(musicUnlockPath);
                    }

                    musicInstance.release();
                }
                else if (path.Contains("SamNarrator"))
                {
                    EventInstance instance = RuntimeManager.CreateInstance(path);
                    EventDescription eventDescription;
                    instance.getDescription(out eventDescription);

                    if (GetJukeboxDisplayName(eventDescription) != "")
                    {
                        voiceOvers.Add(path);
                    }

                    instance.release();
                }
            }
        }
    }
}
