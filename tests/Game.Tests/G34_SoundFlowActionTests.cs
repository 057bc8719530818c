/*
 * Tests that fire the music, sound, voice-over, scene, save, checkpoint and achievement trigger
 * actions and check the music manager, FMOD event instances, the audio-log manager, save data,
 * achievement state and the active scene. All tests but the checkpoint test start through
 * StartGame: it runs MenuRun.StartToMainMenu and, unless told to stay on the title, presses Play
 * and waits 110 frames for the first level. Sounds are found by event path among
 * RuntimeManager.Instances, and State reads an instance's playback state.
 */
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// G34: the trigger actions for music, sounds, voice-overs, scene flow, saving and achievements, from the host's
// first scene: the intro's Play button signs in to Steam and opens the title scene with the player rig and menu.
public class G34_SoundFlowActionTests : GameTest
{
    /// <summary>
    /// Evaluated through Player_Manager.Instance on every access, so it follows whichever rig
    /// exists after a scene load.
    /// </summary>
    static Player_Common Common => Player_Manager.Instance.Common;
    static AudioLogManager Logs => Common.MusicManager.AudioLogPlayer.AudioLogManager;
    /// <summary>
    /// Builds the path that a tower speak with that event name plays; Voice("Hello") is the
    /// instance the Hello action should start.
    /// </summary>
    static string Voice(string name) => TA_PlayTowerSpeak.PREFIX_VOICE_PATH + name;

    // From the intro to the title screen (menu open), then with Play into the first level (menu closed).
    static void StartGame(bool intoLevel = true)
    {
        MenuRun.StartToMainMenu();
        if (!intoLevel) return;
        // 110 frames let the level load finish, and the check stops the test at once if the scene
        // did not change.
        Common.MenuManager.PlayGame();
        EngineHost.RunFrames(110);
        Assert.Equal(GameScenes.Levels[0], SceneManager.GetActiveScene().name);
    }

    static PLAYBACK_STATE State(EventInstance instance)
    {
        // The FMOD result code is ignored; only the out value is returned.
        instance.getPlaybackState(out PLAYBACK_STATE state);
        return state;
    }

    /// <summary>
    /// Lists every instance made for a path, stopped ones included, so the count shows how many
    /// times a sound was started.
    /// </summary>
    static List<EventInstance> Played(string path) => RuntimeManager.Instances.Where(i => i.Path == path).ToList();

    [Fact]
    public void G34_SoundSavingTimeAndAchievementActionsReachTheManagers()
    {
        StartGame();
        // The door event is put on the in-game EFX bus, the bus the stop-EFX action targets.
        RuntimeManager.RegisterEvent("event:/EFX/Door", 0).Bus = "bus:/GlobalBus/Ingame/EFX";
        var music = Action<TA_PlayMusic>(a => { a.MusicPath = "event:/Music/Awakening"; a.AdditionalDelay = 0.1f; });
        var intense = Action<TA_SetAudioParameters>(a => a.MyParameter = TA_SetAudioParameters.AudioParameter.Intense);
        var door = Action<TA_PlaySounds>(a =>
        {
            a.TriggerSoundList = a.gameObject.AddComponent<TriggerSoundList>();
            a.TriggerSoundList.MySoundEvents = new List<string> { "event:/EFX/Door" };
        });
        var stopEfx = Action<TA_StopAllFmodEvents>(a => a.MyFmodBusToStop = TA_StopAllFmodEvents.FmodBusToStop.EFX);
        var slow = Action<TA_SetTimeScale>(a => a.NewTimeScale = 0.5f);
        var achievement = Action<TA_TriggerAchievement>(a => a.MyAchievementType = AchievementData.AchievementName.DieHard);
        var save = Action<TA_SaveCheckpoint>();

        // With AdditionalDelay 0.1 the music does not start in the trigger's frame, so
        // CurrentMusic is still empty; it is checked again after 6 frames.
        music.Trigger();
        Assert.Equal("", Common.MusicManager.CurrentMusic ?? "");
        EngineHost.RunFrames(6);
        intense.Trigger();
        door.Trigger();
        // The door sound must be playing right after its trigger, before the EFX stop reaches it.
        Assert.Equal(PLAYBACK_STATE.PLAYING, State(Played("event:/EFX/Door").Single()));
        stopEfx.Trigger();
        slow.Trigger();
        achievement.Trigger();
        // The player is moved just before the save, so the saved position shows the checkpoint
        // read the position at trigger time.
        Player_Manager.Instance.transform.position = new Vector3(2f, 1f, 4f);
        save.Trigger();

        Assert.Equal("event:/Music/Awakening", Common.MusicManager.CurrentMusic);
        var track = Common.MusicManager.MusicEventInstance;
        Assert.Equal(PLAYBACK_STATE.PLAYING, State(track));
        // The Intense parameter is expected to set both Fast and Slow to 1 on the music instance.
        track.getParameterValue("Fast", out float fast);
        track.getParameterValue("Slow", out float slowParameter);
        Assert.Equal((1f, 1f), (fast, slowParameter));
        // StopCount 1 shows that stopping the EFX bus reached the door instance.
        Assert.Equal(1, Played("event:/EFX/Door").Single().StopCount);
        Assert.Equal(0.5f, Time.timeScale);
        // The achievement is read back from Steamworks by its API name.
        Assert.True(new Steamworks.Data.Achievement("DieHard").State);
        Assert.Equal(new Vector3(2f, 1f, 4f), Common.SavablePlayer.MySaveStateContainer.MySaveData.SavedPosition);
    }

    [Fact]
    public void G34_MusicStopsByItsActionAndWhenPlayStartsFromTheTitle()
    {
        StartGame(intoLevel: false);
        var music = Action<TA_PlayMusic>(a => a.MusicPath = "event:/Music/Title");
        var stop = Action<TA_PlayMusic>(a => { a.MySoundType = MySoundType.Stop; a.MyStopMode = STOP_MODE.IMMEDIATE; });

        // Triggering the same music twice, a frame apart, must still leave a single instance for
        // that path.
        music.Trigger();
        EngineHost.RunFrame();
        music.Trigger();
        EngineHost.RunFrame();
        Assert.Single(Played("event:/Music/Title"));
        stop.Trigger();
        EngineHost.RunFrame();
        Assert.Equal("", Common.MusicManager.CurrentMusic);
        // The stop action's IMMEDIATE mode must be passed through to the instance.
        Assert.Equal(STOP_MODE.IMMEDIATE, Played("event:/Music/Title")[0].LastStopMode);

        music.Trigger();
        EngineHost.RunFrame();
        Assert.Equal("event:/Music/Title", Common.MusicManager.CurrentMusic);
        // PlayGame from the title clears CurrentMusic at once and stops the second title instance,
        // which is index 1 because the first was stopped earlier.
        Common.MenuManager.PlayGame();
        Assert.Equal("", Common.MusicManager.CurrentMusic);
        Assert.Equal(PLAYBACK_STATE.STOPPED, State(Played("event:/Music/Title")[1]));
    }

    [Fact]
    public void G34_VoiceOverActionsPlayUnlockInterruptAndStop()
    {
        StartGame();
        var hello = Action<TA_PlayTowerSpeak>(a => a.TowerSpeakEventName = "Hello");
        var interrupt = Action<TA_PlayTowerSpeakWithInterruption>(a =>
        {
            a.TowerSpeakEventName = "Next";
            a.InterruptionTowerSpeakEventName = "Sorry";
        });
        var stopAll = Action<TA_StopAllVOs>();
        var next = Action<TA_PlayNextAudioLog>();

        // Hello is triggered twice, a frame apart, yet only one instance is expected, and playing
        // it adds its path to the unlocked voice-overs.
        hello.Trigger();
        EngineHost.RunFrame();
        hello.Trigger();

        Assert.Equal(AudioLogManager.PlayingStatus.Playing, Logs.CurrentPlayStatus);
        Assert.Equal(PLAYBACK_STATE.PLAYING, State(Played(Voice("Hello")).Single()));
        Assert.Contains(Voice("Hello"), Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked);

        // The interruption line goes ahead of its follow-up: the queue holds Sorry then Next,
        // Hello is stopped and Sorry plays.
        interrupt.Trigger();
        Assert.Equal(new[] { Voice("Sorry"), Voice("Next") }, Logs.VoiceOverQueue.Select(v => v.VoicePath));
        Assert.Equal(PLAYBACK_STATE.STOPPED, State(Played(Voice("Hello")).Single()));
        Assert.Equal(PLAYBACK_STATE.PLAYING, State(Played(Voice("Sorry")).Single()));

        // Stopping all voice-overs empties the queue, so Next never gets an instance.
        stopAll.Trigger();
        EngineHost.RunFrames(5);
        Assert.Equal(AudioLogManager.PlayingStatus.Stopped, Logs.CurrentPlayStatus);
        Assert.Empty(Logs.VoiceOverQueue);
        Assert.Equal(PLAYBACK_STATE.STOPPED, State(Played(Voice("Sorry")).Single()));
        Assert.Empty(Played(Voice("Next")));

        // The game retired "play next audio log": it only says so.
        next.Trigger();
        Assert.Contains(EngineHost.Log, l => l.Contains("PlayNextAudioLog is not used anymore"));
        Assert.Equal(AudioLogManager.PlayingStatus.Stopped, Logs.CurrentPlayStatus);
    }

    [Fact]
    public void G34_CatDiscoveryPlaysTheCatLineNotHeardYet()
    {
        StartGame();
        TA_PlayTowerSpeak cat = null;   // the class is internal to the game
        EngineHost.Build(() =>
        {
            // The type is looked up by name, as spelled, in TA_PlayTowerSpeak's assembly, added as
            // a component and cast to that base class.
            cat = (TA_PlayTowerSpeak)new GameObject("Cat").AddComponent(typeof(TA_PlayTowerSpeak).Assembly.GetType("TA_PlayTowerSpeakCatDisovery"));
            cat.ShouldPlayAgainAfterDeath = true;
        });
        var stopAll = Action<TA_StopAllVOs>();

        // The first trigger plays the fluff-ball line; after everything is stopped, the second
        // plays the cat-under-ladder line, so neither line is played twice.
        cat.Trigger();
        EngineHost.RunFrame();
        stopAll.Trigger();
        cat.Trigger();

        Assert.Single(Played(Voice("Independent_IB_Four_Legged_Fluff_Ball")));
        Assert.Equal(PLAYBACK_STATE.PLAYING, State(Played(Voice("Independent_IB_Cat_Under_Ladder")).Single()));
    }

    [Fact]
    public void G34_DeveloperCommentaryHoldsOffTowerSpeakUntilItEnds()
    {
        StartGame();
        RuntimeManager.RegisterEvent("event:/DeveloperCommentary/Awakening", 500);
        // The static switch is set before the commentary action is triggered.
        DeveloperCommentaryManager.DeveloperCommentaryEnabled = true;
        var commentary = Action<TA_PlayDeveloperCommentary>(a =>
        {
            a.DeveloperVoicePath = "event:/DeveloperCommentary/Awakening";
            a.LevelName = "Awakening";
            a.DeveloperNames = new List<string> { "Ann", "Bo" };
            a.MyAnimator = new GameObject("Orb").AddComponent<Animator>();
        });
        var hello = Action<TA_PlayTowerSpeak>(a => a.TowerSpeakEventName = "Hello");
        var later = Action<TA_PlayTowerSpeak>(a => a.TowerSpeakEventName = "Later");
        var cancel = Action<TA_PlayTowerSpeakWithInterruption>(a => a.CancelAllSpeaksWithoutPlayingNewOne = true);

        // While the commentary plays, Hello gets no instance, the cancel does not stop the
        // commentary, and the log status reads Playing.
        commentary.Trigger();
        hello.Trigger();
        cancel.Trigger();
        EngineHost.RunFrames(5);

        Assert.True(TA_PlayDeveloperCommentary.CURRENTLY_PLAYING_DEVELOPER_COMMENTARY);
        // Developer names are joined one per line, each followed by a newline: "Ann\nBo\n".
        Assert.Equal("Ann\nBo\n", Common.MenuManager.DeveloperCommentaryDeveloperNames.text);
        Assert.StartsWith("\"Awakening\"", Common.MenuManager.DeveloperCommentaryLogName.text);
        Assert.Empty(Played(Voice("Hello")));
        Assert.Equal(AudioLogManager.PlayingStatus.Playing, Logs.CurrentPlayStatus);
        // Commentary paths are not added to the unlocked voice-overs.
        Assert.DoesNotContain("event:/DeveloperCommentary/Awakening", Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked);

        // Thirty more frames let the commentary end, which clears its static flag and empties the
        // log name text.
        EngineHost.RunFrames(30);
        Assert.False(TA_PlayDeveloperCommentary.CURRENTLY_PLAYING_DEVELOPER_COMMENTARY);
        Assert.Equal("", Common.MenuManager.DeveloperCommentaryLogName.text);
        // A tower speak refused during the commentary counts as played; a new one plays now.
        hello.Trigger();
        Assert.Empty(Played(Voice("Hello")));
        later.Trigger();
        Assert.Single(Played(Voice("Later")));
    }

    [Fact]
    public void G34_CheckpointTogglesDecideWhetherACheckpointSaves()
    {
        int saves = 0;
        // Counts successful checkpoint saves through a static event; the handler stays subscribed
        // after the test.
        SaveManager.OnSavingCheckpointSuccess += () => saves++;
        // The player falls through a tall checkpoint: airborne, so no save until the grounded condition is off.
        PlayerWorld.Build(new Vector3(0f, 30f, 0f), extra: player =>
        {
            // The trigger box is centred at y 25 and 20 high, so it spans y 15 to 35, and the
            // player starting at y 30 is inside it from the first frame.
            var box = new GameObject("Checkpoint");
            box.transform.position = new Vector3(0f, 25f, 0f);
            box.tag = LayerManager.CHECKPOINT_TAG;
            box.layer = LayerMask.NameToLayer(LayerManager.CHECKPOINT_LAYER);
            var collider = box.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.size = new Vector3(4f, 20f, 4f);
            box.AddComponent<Checkpoint>().SpecificConditions = new List<SaveCondition_Base>();
            new GameObject("_SaveManager").AddComponent<SaveManager>().CreateDataContainersForAllSavables();
        });
        var systemOff = Action<TA_ToggleCheckpointSystem>(a => a.EnableCheckpointSystem = false);
        var systemOn = Action<TA_ToggleCheckpointSystem>(a => a.EnableCheckpointSystem = true);
        var groundedOff = Action<TA_ToggleGroundedCheckpointCondition>();

        // Airborne inside the box, no save happens; turning the system off and then dropping the
        // grounded condition still gives none.
        EngineHost.RunFrames(5);
        Assert.False(Common.IsGrounded);
        Assert.Equal(0, saves);
        systemOff.Trigger();
        groundedOff.Trigger();
        EngineHost.RunFrames(3);
        Assert.Equal(0, saves);
        // Turning the system back on saves within 2 frames at a height above 20, while the player
        // is still falling.
        systemOn.Trigger();
        EngineHost.RunFrames(2);

        Assert.True(saves > 0);
        Assert.True(Common.SavablePlayer.MySaveStateContainer.MySaveData.SavedPosition.y > 20f);
    }

    [Fact]
    public void G34_SceneActionsLoadALevelTheCreditsAndTheTitleAndExitQuits()
    {
        StartGame();
        // SceneToLoad is a build index; the check below expects index 3 to open
        // GameScenes.Levels[1].
        var level = Action<TA_LoadScene>(a => a.SceneToLoad = 3);
        var credits = Action<TA_LoadCredits>();
        var title = Action<TA_LoadTitleScreen>();
        var exit = Action<TA_ExitGame>();
        // These three actions are triggered after a scene change, so they are kept alive across
        // loads; the level action is used before any load.
        UnityEngine.Object.DontDestroyOnLoad(credits.gameObject);
        UnityEngine.Object.DontDestroyOnLoad(title.gameObject);
        UnityEngine.Object.DontDestroyOnLoad(exit.gameObject);

        level.Trigger();
        EngineHost.RunFrames(2);
        Assert.Equal(GameScenes.Levels[1], SceneManager.GetActiveScene().name);

        credits.Trigger();
        // 300 frames cover the load and the switch of the menu to the end credits.
        EngineHost.RunFrames(300);
        Assert.Equal(BuildManager.END_CREDITS, SceneManager.GetActiveScene().name);
        Assert.Equal(MenuManager.MenuType.EndCredits, Common.MenuManager.CurrentMenu);

        title.Trigger();
        EngineHost.RunFrames(300);
        Assert.Equal(BuildManager.TITLE_SCREEN, SceneManager.GetActiveScene().name);
        Assert.Equal(MenuManager.MenuType.MainMenu, Common.MenuManager.CurrentMenu);
        // Back on the title screen, the player is expected to be in the Useless state.
        Assert.IsType<Player_State_Useless>(Player_Manager.Instance.CurrentState);

        exit.Trigger();
        // Exit is seen through the host's quit flag rather than by the process ending.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void G34_NoAchievementInTrailerMode()
    {
        StartGame();
        var achievement = Action<TA_TriggerAchievement>(a => a.MyAchievementType = AchievementData.AchievementName.DieHard);
        // Trailer mode is static, so it is switched off right after the trigger so that the second
        // trigger can unlock the achievement.
        BuildManager.ToggleTrailerMode(true);
        achievement.Trigger();
        BuildManager.ToggleTrailerMode(false);
        Assert.False(new Steamworks.Data.Achievement("DieHard").State);
        achievement.Trigger();
        Assert.True(new Steamworks.Data.Achievement("DieHard").State);
    }
}
