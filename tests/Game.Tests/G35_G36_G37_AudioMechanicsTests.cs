/*
 * Tests for linear mechanics, voice-over subtitles and the audio menus. BuildMechanic wires a
 * toggle to an on/off pass that moves a Variables Float between 0 and 1 at one unit per second,
 * and puts evaluators on a door that follow that Float and call counting triggers when it reaches
 * or leaves 1. The G35 tests drive mechanics by a trigger action, by holding interact and by a
 * light sensor. The G36 tests read the English subtitle XML and play voice-overs through the
 * audio-log player, and the G37 tests cover music, pause, trailer mode, the sound-test menu and
 * the jukebox tester.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class G35_G36_G37_AudioMechanicsTests : GameTest
{
    // A lever-like mechanic: toggle → pass (Float 0..1 at 1/s) → Variables → evaluators on a door.
    class Mechanic
    {
        public LM_Toggle_InteractKey Toggle;
        public LM_Pass_OnOff Pass;
        public Variables Variables;
        /// <summary>
        /// Carries all four evaluators: translate, rotate, scale and call-trigger.
        /// </summary>
        public Transform Door;
        /// <summary>
        /// Incremented by the two counting triggers on the door's call evaluator.
        /// </summary>
        public int Opened, Closed;
    }

    /// <summary>
    /// Everything is made inside EngineHost.Build, and the returned object holds the references the
    /// callback filled in.
    /// </summary>
    static Mechanic BuildMechanic()
    {
        var m = new Mechanic();
        EngineHost.Build(() =>
        {
            var go = new GameObject("Mechanic");
            m.Variables = go.AddComponent<Variables>();
            // Float mode with acceleration at 1 per second takes the Float from 0 to 1 in one
            // second; 25 frames giving 0.5 in the first test means each frame is 0.02 s.
            m.Pass = go.AddComponent<LM_Pass_OnOff>();
            m.Pass.ChooseVariable = LM_Pass_OnOff.VariableType.Float;
            m.Pass.UseAcceleration = true;
            m.Pass.ChangePerSecond = 1f;
            m.Toggle = go.AddComponent<LM_Toggle_InteractKey>();
            // The toggle switches only the pass; the evaluators just read the Variables.
            m.Toggle.MechanicsToToggle = new HashSet<Togglable> { m.Pass };

            // From stays at the origin with no rotation, and To is at y 3 turned 90° about y, so
            // the door travels between these two.
            var from = new GameObject("From").transform;
            var to = new GameObject("To").transform;
            to.position = new Vector3(0, 3, 0);
            to.rotation = Quaternion.Euler(0, 90, 0);
            m.Door = new GameObject("Door").transform;
            var move = m.Door.gameObject.AddComponent<LM_Eval_Translate>();
            move.Variables = m.Variables;
            move.ChooseTranslation = LM_Eval_Translate.TranslationType.BetweenTwoTransforms;
            // In interpolation mode the door sits at the Float's fraction of the way from From to
            // To, so a Float of 0.5 puts it at y 1.5.
            move.SpeedOrInterpolation = LM_Eval_Translate.EvaluationType.Interpolation;
            move.Speed = 100f;
            move.TranslateFrom = from;
            move.TranslateTo = to;
            var turn = m.Door.gameObject.AddComponent<LM_Eval_Rotate>();
            turn.Variables = m.Variables;
            turn.ChooseVariable = Variables.VariableType.Float;
            turn.ChooseRotationType = LM_Eval_Rotate.RotationType.BetweenTransforms;
            turn.FromTransform = from;
            turn.ToTransform = to;
            var scale = m.Door.gameObject.AddComponent<LM_Eval_Scale>();
            scale.Variables = m.Variables;
            scale.ChooseVariable = Variables.VariableType.Float;
            // At a Float of 1 the door's scale reaches MaximumScaleVector (2, 2, 2).
            scale.MaximumScaleVector = new Vector3(2, 2, 2);

            var call = m.Door.gameObject.AddComponent<LM_Eval_CallTrigger>();
            call.Variables = m.Variables;
            call.ChooseVariable = Variables.VariableType.Float;
            // Opened is called when the Float is 1 or more and, with
            // CallOtherTriggerOnConditionNotMet on, Closed otherwise; the tests expect one call
            // per change of outcome and, with CheckAndResolveOnFirstPass off, no Closed call for
            // the starting Float of 0.
            call.Is = LM_Eval_CallTrigger.ConditionType.EqualOrHigherThan;
            call.FloatToCheckAgainst = 1f;
            call.TriggerToCall = TriggerScene.Counter("Opened", () => m.Opened++);
            call.CallOtherTriggerOnConditionNotMet = true;
            call.ElseCallThisTrigger = TriggerScene.Counter("Closed", () => m.Closed++);
            call.CheckAndResolveOnFirstPass = false;
        });
        return m;
    }

    [Fact]
    public void G35_TriggeredMechanicDrivesVariablesThatMoveRotateAndScaleTheDoor()
    {
        var m = BuildMechanic();
        TA_ToggleLinearMechanics action = null;
        EngineHost.Build(() =>
        {
            var trigger = new GameObject("Button").AddComponent<TriggerCall>();
            action = trigger.gameObject.AddComponent<TA_ToggleLinearMechanics>();
            action.MechanicsToActivate.Add(m.Toggle);
        });
        // Five idle frames leave the Float at 0, because nothing has toggled the pass.
        EngineHost.RunFrames(5);
        Assert.Equal(0f, m.Variables.Float);

        action.GetComponent<TriggerCall>().Trigger();
        // 25 frames at 1 per second give Float 0.5 and a door height of 1.5, half of 3.
        EngineHost.RunFrames(25);
        Assert.Equal(0.5f, m.Variables.Float, 2);
        Assert.Equal(1.5f, m.Door.position.y, 1);
        // After 55 frames in all the Float is held at exactly 1, the door sits exactly on To with
        // To's rotation and full scale, and Opened has fired once.
        EngineHost.RunFrames(30);

        Assert.Equal(1f, m.Variables.Float);
        Assert.True(m.Door.position == new Vector3(0, 3, 0));
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), m.Door.rotation) < 0.1f);
        Assert.True(m.Door.localScale == new Vector3(2, 2, 2));
        Assert.Equal(1, m.Opened);
        Assert.Equal(0, m.Closed);

        // Toggle mode flips the same toggle back; 60 frames bring the Float to 0, the door to the
        // origin and one Closed call.
        var call = m.Door.gameObject.AddComponent<TA_CallLinearMechanics>();
        call.LMToCall = m.Toggle;
        call.SetTo = TA_CallLinearMechanics.TriggerCondition.Toggle;
        call.Trigger();
        EngineHost.RunFrames(60);
        Assert.Equal(0f, m.Variables.Float);
        Assert.True(m.Door.position == Vector3.zero);
        Assert.Equal(1, m.Closed);
    }

    [Fact]
    public void G35_PassWithoutVariablesDisablesItselfAndBoolPassFollowsTheToggle()
    {
        LM_Pass_OnOff orphan = null;
        // A pass with no Variables is expected to disable itself in its first frame and log the
        // missing reference.
        EngineHost.Build(() => orphan = new GameObject("Orphan").AddComponent<LM_Pass_OnOff>());
        EngineHost.RunFrame();
        Assert.False(orphan.enabled);
        Assert.Contains(EngineHost.Log, l => l.Contains("Missing a reference to a Variables component"));

        var variables = new GameObject("Switch").AddComponent<Variables>();
        var pass = variables.gameObject.AddComponent<LM_Pass_OnOff>();
        // With OnActivateSetBoolTo false, Bool reads true before any toggle, false once the pass
        // is switched on and true again after the second toggle.
        pass.OnActivateSetBoolTo = false;
        // Issue 24 item 33: an Int pass never set the Int.
        var intPass = variables.gameObject.AddComponent<LM_Pass_OnOff>();
        intPass.ChooseVariable = LM_Pass_OnOff.VariableType.Int;
        // The Int pass is expected to set Int to 3 while switched on and back to 0 when switched
        // off.
        intPass.ToInt = 3;
        // Issue 22 items 6 and 7: the screen fade followed the Float whatever it was set to read, and a scale in speed
        // mode stepped its whole speed each frame.
        var fade = variables.gameObject.AddComponent<LM_Eval_CanvasScreenFade>();
        fade.Variables = variables;
        fade.Image = new GameObject("Fade").AddComponent<UnityEngine.UI.RawImage>();
        var scale = variables.gameObject.AddComponent<LM_Eval_Scale>();
        scale.Variables = variables;
        // In speed mode the scale moves at most MaxSpeed per second, so one 0.02 s frame from
        // Vector3.one takes it a distance of 0.02 toward (2, 2, 2).
        scale.ChooseUseOfVariable = LM_Eval_Scale.VariableUsage.Speed;
        scale.MaxSpeed = 1f;
        scale.MaximumScaleVector = new Vector3(2, 2, 2);
        var toggle = variables.gameObject.AddComponent<LM_Toggle_InteractKey>();
        toggle.MechanicsToToggle = new HashSet<Togglable> { pass, intPass };
        EngineHost.RunFrame();
        Assert.True(variables.Bool);
        Assert.Equal(Color.white, fade.Image.color);
        Assert.Equal(0.02f, Vector3.Distance(Vector3.one, scale.transform.localScale), 3);

        toggle.Toggle();
        EngineHost.RunFrame();
        Assert.False(variables.Bool);
        Assert.Equal(3, variables.Int);
        toggle.Toggle();
        EngineHost.RunFrame();
        Assert.True(variables.Bool);
        Assert.Equal(0, variables.Int);
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, so the folder is found from
    /// the test source, two levels up and then into 001_part/StreamingAssets, rather than from the
    /// working directory.
    /// </summary>
    static string StreamingAssets([System.Runtime.CompilerServices.CallerFilePath] string here = "")
    {
        return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "..", "..", "001_part", "StreamingAssets"));
    }

    [Fact]
    public void G36_SubtitleFileGivesAVoiceOverItsLinesOverTime()
    {
        string file = System.IO.Path.Combine(StreamingAssets(), "DataFolder", "Subtitles", "Subtitles_English.xml");
        // CreateListOfSubtitleNames is called before the names are read.
        var container = SubtitleContainer.Load(file);
        container.CreateListOfSubtitleNames();
        const string name = "event:/VoiceOver/English/NarratorOne/Independent_IB_Cat_Under_Ladder";
        Assert.Contains(name, container.AllSubtitleNames);

        var log = container.GetAudioLog(name);
        // Lines are looked up by time since the start passed in (0 here): the first line at 0.5 s,
        // no line from 2.1 to 2.4 s, the second line from 2.5 s, and the last line still shown at
        // 9 s.
        log.InitializeAudioLog(0f, new VoiceOverContainer { VoicePath = name, SubtitlePath = name });
        Assert.Equal("A cat under a ladder.", log.DisplayAudioLogLines(0.5f));
        Assert.Equal("", log.DisplayAudioLogLines(2.1f));
        Assert.Equal("", log.DisplayAudioLogLines(2.4f));
        Assert.Equal("Let's hope you are not superstitious.", log.DisplayAudioLogLines(2.5f));
        Assert.Equal("Let's hope you are not superstitious.", log.DisplayAudioLogLines(9f));
        Assert.Equal(name, log.CurrentVoiceOverPath);

        // An unknown path returns a NullableAudioLog whose first line has empty text instead of
        // null.
        var missing = container.GetAudioLog("event:/VoiceOver/Nothing");
        Assert.IsType<NullableAudioLog>(missing);
        Assert.Equal("", missing.Lines[0].Text);
    }

    const string CatLadder = "event:/VoiceOver/English/NarratorOne/Independent_IB_Cat_Under_Ladder";
    const string FluffBall = "event:/VoiceOver/English/NarratorOne/Independent_IB_Four_Legged_Fluff_Ball";

    /// <summary>
    /// Voice and subtitle share one path, and the voice-over queues behind one that is already
    /// playing.
    /// </summary>
    static VoiceOverContainer Vo(string path) => new VoiceOverContainer { VoicePath = path, SubtitlePath = path, ShouldQueueIfOtherVoAlreadyPlaying = true };

    [Fact]
    public void G36_VoiceOversQueueShowTimedSubtitlesFireTimelineTriggersAndUnlock()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        int atOneSecond = 0, atTheEnd = 0;
        EngineHost.Build(() =>
        {
            // One trigger fires 1 s into the cat voice-over and the other when it ends; both are
            // counted through OnTriggerActivated.
            var onTimeline = new GameObject("OnTimeline").AddComponent<AudioLogTriggerSpecificEventOnTimeLine>();
            onTimeline.EventStringToLookFor = CatLadder;
            onTimeline.AudioLogTriggerType = AudioLogTriggerType.SpecificTimeStamp;
            onTimeline.SpecificTriggerTimeStamp = 1f;
            onTimeline.UsableWithoutTriggerActions = true;
            onTimeline.OnTriggerActivated += () => atOneSecond++;
            var onEnd = new GameObject("OnEnd").AddComponent<AudioLogTriggerSpecificEventOnTimeLine>();
            onEnd.EventStringToLookFor = CatLadder;
            onEnd.AudioLogTriggerType = AudioLogTriggerType.WhenAudioLogEnds;
            onEnd.UsableWithoutTriggerActions = true;
            onEnd.OnTriggerActivated += () => atTheEnd++;
        });
        var logs = player.Common.AudioLogManager;
        var subtitle = player.Common.MenuManager.SubtitleText;
        var progress = player.Common.MenuManager.GameSaveManager.ProgressData;
        // The cat line is removed first, so the check after playing shows that starting it unlocks
        // it.
        progress.VoiceOversUnlocked.Remove(CatLadder);
        // Issue 22 item 2: a timeline trigger disabled and enabled again before its voice-over no longer fired.
        var onTimeline = GameObject.Find("OnTimeline");
        onTimeline.SetActive(false);
        onTimeline.SetActive(true);

        // Both calls come in the same frame: the first plays and the second queues, giving a queue
        // of two, and the cat line is unlocked at once.
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(Vo(CatLadder));
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(Vo(FluffBall));
        Assert.Equal(2, logs.VoiceOverQueue.Count);
        Assert.Contains(CatLadder, progress.VoiceOversUnlocked);
        // Ten frames (0.2 s) show the first subtitle line, and the 1 s trigger has not fired yet.
        EngineHost.RunFrames(10);
        Assert.Equal("A cat under a ladder.", subtitle.text);
        Assert.True(subtitle.gameObject.activeSelf);
        Assert.Equal(0, atOneSecond);

        // 60 frames in all (1.2 s) pass the 1 s timestamp, so the timeline trigger fires once.
        EngineHost.RunFrames(50);
        Assert.Equal(1, atOneSecond);
        // At 130 frames (2.6 s) the second subtitle line is showing.
        EngineHost.RunFrames(70);
        Assert.Equal("Let's hope you are not superstitious.", subtitle.text);

        EngineHost.RunFrames(85); // 4.3 s into the 4.5 s voice-over: its last line still shows
        Assert.True(subtitle.gameObject.activeSelf);
        Assert.Equal(0, atTheEnd);
        // At 240 frames (4.8 s) the cat line has ended: its end trigger fired once and the fluff
        // ball is current, with one voice-over left in the queue.
        EngineHost.RunFrames(25);
        Assert.Equal(FluffBall, logs.CurrentAudioLog.Name);
        Assert.Equal(1, atTheEnd);
        Assert.Single(logs.VoiceOverQueue);
        // 220 more frames let the second voice-over finish: status Stopped, subtitle hidden, and
        // neither cat trigger fired again.
        EngineHost.RunFrames(220);
        Assert.Equal(AudioLogManager.PlayingStatus.Stopped, logs.CurrentPlayStatus);
        Assert.False(subtitle.gameObject.activeSelf);
        Assert.Equal(1, atOneSecond);
        Assert.Equal(1, atTheEnd);
    }

    [Fact]
    public void G36_NoQueueingWhenAskedNotToAndSubtitlesOffHidesThem()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        var logs = player.Common.AudioLogManager;
        // Subtitles are switched off in the settings before anything plays.
        player.Common.MenuManager.GameSaveManager.SettingsData.ShowSubtitles = false;

        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(Vo(CatLadder));
        var other = Vo(FluffBall);
        other.ShouldQueueIfOtherVoAlreadyPlaying = false;
        // A second voice-over with queueing off arrives while the first plays, and only one
        // voice-over is expected in the queue.
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(other);
        EngineHost.RunFrames(10);

        Assert.Single(logs.VoiceOverQueue);
        Assert.Equal(AudioLogManager.PlayingStatus.Playing, logs.CurrentPlayStatus);
        Assert.False(player.Common.MenuManager.SubtitleText.gameObject.activeSelf);

        // While paused, 200 frames (4 s) leave the status Paused, and StopAllAudioLogs then
        // empties the queue.
        logs.PauseLog();
        EngineHost.RunFrames(200);
        Assert.Equal(AudioLogManager.PlayingStatus.Paused, logs.CurrentPlayStatus);
        player.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
        Assert.Empty(logs.VoiceOverQueue);

        // Issue 24 item 23: a subtitled voice-over that does not queue stopped one without subtitles and then played nothing.
        var quiet = Vo(CatLadder);
        quiet.DontShowSubtitlesWhilePlaying = true;
        // A non-queueing voice-over that arrives while one with DontShowSubtitlesWhilePlaying
        // plays is expected to take over and play.
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(quiet);
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(other);
        EngineHost.RunFrames(5);
        Assert.Equal(FluffBall, logs.CurrentAudioLog.Name);
        Assert.Equal(AudioLogManager.PlayingStatus.Playing, logs.CurrentPlayStatus);
        player.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();

        var settings = player.Common.MenuManager.GameSaveManager.SettingsData;
        // Reloading writes the fallback back into the settings, so SubtitleLanguage reads 0 and
        // the English names are loaded.
        settings.SubtitleLanguage = 1; // no French subtitle file: back to English
        logs.ReloadSubtitlesFromXmlFile();
        Assert.Equal(0, settings.SubtitleLanguage);
        Assert.Contains(CatLadder, logs.SubtitleContainer.AllSubtitleNames);
    }

    [Fact]
    public void G36_PauseMenuLeavesAVoiceOverThatWaitsOutItsDelayInTheQueue()
    {
        // Issue 22 item 1: opening and closing the pause menu while nothing played set the log playing, so the
        // next frame stopped it again and dropped the voice-over that waited in the queue.
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        var logs = player.Common.AudioLogManager;
        int stops = 0;
        // The event is static; the counter sees every stop raised while this test runs.
        AudioLogManager.OnAudioLogStop += (time, log, length) => stops++;
        var later = Vo(FluffBall);
        // WaitDelay 1 makes the second voice-over wait 1 s after the first ends before it starts.
        later.WaitDelay = 1f;
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(Vo(CatLadder));
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(later);
        EngineHost.RunFrames(235); // the 4.5 s voice-over has ended; the next one waits
        Assert.Equal(1, stops);
        Assert.Equal(AudioLogManager.PlayingStatus.Stopped, logs.CurrentPlayStatus);

        // Opening and closing the menu while nothing plays must not raise another stop.
        player.Common.MenuManager.ToggleMainMenu(true);
        EngineHost.RunFrame();
        player.Common.MenuManager.ToggleMainMenu(false);
        EngineHost.RunFrame();
        Assert.Equal(1, stops);
        // 60 more frames (1.2 s) outlast the 1 s delay, so the queued voice-over starts.
        EngineHost.RunFrames(60);
        Assert.Equal(FluffBall, logs.CurrentAudioLog.Name);
        Assert.Equal(AudioLogManager.PlayingStatus.Playing, logs.CurrentPlayStatus);
    }

    /// <summary>
    /// Reads an instance's playback state; the FMOD result code is ignored.
    /// </summary>
    static FMOD.Studio.PLAYBACK_STATE State(FMOD.Studio.EventInstance i) { i.getPlaybackState(out var st); return st; }

    [Fact]
    public void G37_MusicPlaysOnceUnlocksForTheJukeboxAndFollowsPauseAndTrailerMode()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        // The JB user property names the jukebox version, so playing Awakening unlocks
        // Awakening_JB, not the played path.
        FMODUnity.RuntimeManager.RegisterEvent("event:/Music/Awakening", 0, FMOD.Studio.USER_PROPERTY.FromString("JB", "event:/Music/Awakening_JB"));
        var music = player.Common.MusicManager;
        var progress = player.Common.MenuManager.GameSaveManager.ProgressData;
        progress.MusicUnlocked.Clear();

        // Playing the same path twice keeps the first instance playing, logs a warning and unlocks
        // the jukebox path only once.
        music.PlayMusic("event:/Music/Awakening");
        var first = music.MusicEventInstance;
        music.PlayMusic("event:/Music/Awakening");
        Assert.Equal("event:/Music/Awakening", music.CurrentMusic);
        Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, State(first));
        Assert.Contains(EngineHost.Log, l => l.StartsWith("Trying to play same music twice"));
        Assert.Equal(new[] { "event:/Music/Awakening_JB" }, progress.MusicUnlocked);

        // Hall, passed false as its second argument, replaces the music; five frames later the
        // first instance is no longer playing and the unlock list still has one entry.
        music.PlayMusic("event:/Music/Hall", false);
        EngineHost.RunFrames(5);
        Assert.NotEqual(FMOD.Studio.PLAYBACK_STATE.PLAYING, State(first));
        Assert.Single(progress.MusicUnlocked);

        // Opening the pause menu pauses the in-game EFX bus and starts the lowpass snapshot.
        player.Common.MenuManager.ToggleMainMenu(true);
        EngineHost.RunFrame();
        FMODUnity.RuntimeManager.GetBus("bus:/GlobalBus/Ingame/EFX").getPaused(out bool efxPaused);
        Assert.True(efxPaused);
        Assert.Contains(FMODUnity.RuntimeManager.Instances, i => Path(i) == "snapshot:/PauseMenuLowpass" && State(i) == FMOD.Studio.PLAYBACK_STATE.PLAYING);

        // Trailer mode sets the in-game music bus volume to 0.
        BuildManager.ToggleTrailerMode(true);
        FMODUnity.RuntimeManager.GetBus("bus:/GlobalBus/Ingame/Music").getVolume(out float volume);
        Assert.Equal(0f, volume);
    }

    /// <summary>
    /// The path is read through the instance's description; both FMOD result codes are ignored.
    /// </summary>
    static string Path(FMOD.Studio.EventInstance i) { i.getDescription(out var d); d.getPath(out string p); return p; }

    /// <summary>
    /// Replaces the unlock lists with exactly two voice-overs, in this order, and one music path,
    /// so the menu counts and order are fixed.
    /// </summary>
    static void UnlockSounds(Player_Manager player)
    {
        var progress = player.Common.MenuManager.GameSaveManager.ProgressData;
        progress.VoiceOversUnlocked.Clear();
        progress.VoiceOversUnlocked.AddRange(new[] { CatLadder, FluffBall });
        progress.MusicUnlocked.Clear();
        progress.MusicUnlocked.Add("event:/Music/Theme");
    }

    [Fact]
    public void G37_SoundTestMenuListsUnlockedSoundsAndPlaysThem()
    {
        // The menu opens on the first unlocked voice-over with the count (1 / 2), shows the music
        // path in upper case followed by *, and turns on the transparent background.
        MenuRun.StartToMainMenu();
        var player = Player_Manager.Instance;
        UnlockSounds(player);
        MenuRun.Click("Extras");
        MenuRun.Click("AudioPlayer");
        var menu = player.Common.MenuManager.SoundTest.GetComponent<SoundTestManager>();
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal("CAT UNDER A LADDER", menu.VoiceOverPath.text);
        Assert.Equal("(1 / 2)", menu.VoiceOverCount.text);
        Assert.Equal("EVENT:/MUSIC/THEME*", menu.MusicPath.text);
        Assert.True(menu.TransparentBackground.activeSelf);

        MenuRun.Click("NextVoiceOver");
        MenuRun.Click("NextVoiceOver");
        Assert.Equal("FOUR-LEGGED FLUFF BALL", menu.VoiceOverPath.text);
        Assert.Equal("(2 / 2)", menu.VoiceOverCount.text);
        MenuRun.Click("PlayVoiceOver");
        MenuRun.Click("PlayMusic");
        EngineHost.RunFrames(5);
        Assert.Equal(FluffBall, player.Common.AudioLogManager.CurrentAudioLog.Name);
        Assert.Equal("event:/Music/Theme", player.Common.MusicManager.CurrentMusic);

        // Clicking AudioPlayer again closes the menu, stops the voice-over and hides the
        // background.
        MenuRun.Click("AudioPlayer");
        Assert.False(menu.gameObject.activeSelf);
        Assert.Equal(AudioLogManager.PlayingStatus.Stopped, player.Common.AudioLogManager.CurrentPlayStatus);
        Assert.False(menu.TransparentBackground.activeSelf);

        // With no unlocked voice-overs, ChangeVoiceOver(0) shows a dash instead of a name.
        player.Common.MenuManager.GameSaveManager.ProgressData.VoiceOversUnlocked.Clear();
        menu.ChangeVoiceOver(0);
        Assert.Equal("-", menu.VoiceOverPath.text);
    }

    [Fact]
    public void G37_JukeboxTesterPlaysPausesAndTimesByKeyboard()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        AudioLogPlaybackJukeBoxTester tester = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Tester");
            // The object is built inactive so its references are wired before it first enables; it
            // is turned on only after the unlock lists are set.
            go.SetActive(false);
            tester = go.AddComponent<AudioLogPlaybackJukeBoxTester>();
            GameScenes.Wire(tester, go.transform);
        });
        UnlockSounds(player);
        tester.gameObject.SetActive(true);
        EngineHost.RunFrame();
        // On enable the tester shows the first unlocked path in upper case and labels the play
        // button with the Z key.
        Assert.Equal(CatLadder.ToUpper(), tester.VoiceOverPath.text);
        Assert.EndsWith("[Z]", tester.PlayButtonText.text);

        // Z plays the voice-over; after 30 frames the length reads "/ 4.5", the current line name
        // ends in _1 and the letter count starts at 17.
        PlayerWorld.Tap(KeyCode.Z);
        EngineHost.RunFrames(30);
        Assert.Equal(CatLadder, player.Common.AudioLogManager.CurrentAudioLog.Name);
        Assert.Equal("/ 4.5", tester.CurrentAudioLength.text);
        Assert.Equal("Independent_IB_Cat_Under_Ladder_1", tester.CurrentLineName.text);
        Assert.StartsWith("Letters: 17", tester.NumberOfCharacters.text);

        // X pauses without a frame run, and the first stopwatch lap is shown at once.
        PlayerWorld.Tap(KeyCode.X);
        Assert.Equal(AudioLogManager.PlayingStatus.Paused, player.Common.AudioLogManager.CurrentPlayStatus);
        Assert.StartsWith("1 - 0.", tester.StopWatchRounds1.text);
    }

    [Fact]
    public void G35_HoldingInteractOnAMechanicInViewDrivesItOnlyWhileHeld()
    {
        Mechanic m = null;
        // The mechanic is built inside the rig setup and given a 0.4 m box collider so it can be
        // looked at.
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            m = BuildMechanic();
            m.Toggle.transform.position = new Vector3(0f, 1.6f, 1f);
            m.Toggle.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
        });
        // It is then moved to camera height 1 m ahead, straight in front of the view.
        var cameraY = player.Common.PlayerCameraTransform.position.y;
        m.Toggle.transform.position = new Vector3(0f, cameraY, 1f);
        EngineHost.RunFrames(3);

        // Holding interact for 30 frames (0.6 s) at 1 per second raises the Float above 0.4.
        PlayerWorld.Pad.SetButton("Interact", true);
        EngineHost.RunFrames(30);
        Assert.True(m.Variables.Float > 0.4f, "float " + m.Variables.Float);
        // The Float is sampled two frames after release; ten frames later it must be lower, so the
        // pass runs forward only while the button is held.
        PlayerWorld.Pad.SetButton("Interact", false);
        EngineHost.RunFrames(2);
        float released = m.Variables.Float;
        EngineHost.RunFrames(10);
        Assert.True(m.Variables.Float < released);

        // With the mechanic 5 m ahead, holding interact no longer drives it, and 60 frames let the
        // earlier value run down to 0.
        m.Toggle.transform.position = new Vector3(0f, cameraY, 5f);
        PlayerWorld.Pad.SetButton("Interact", true);
        EngineHost.RunFrames(60);
        Assert.Equal(0f, m.Variables.Float);
    }

    [Fact]
    public void G35_LightSensorDrivesTheMechanicWithTheLightAndIsCounted()
    {
        Variables door = null;
        LM_Toggle_LightActivation sensor = null;
        // The activation count is static, so the test compares with its value at the start.
        int activated = EventLogManager.TotalLightSensorsActivatedCount;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            door = new GameObject("Door").AddComponent<Variables>();
            var pass = door.gameObject.AddComponent<LM_Pass_OnOff>();
            var go = new GameObject("Sensor");
            // The sensor stands at x 3 with an empty PointsToCheck list and toggles the door's
            // bool pass.
            go.transform.position = new Vector3(3f, 0.5f, 0f);
            sensor = go.AddComponent<LM_Toggle_LightActivation>();
            sensor.LightCheckCollider = go.AddComponent<BoxCollider>();
            sensor.LightCheckCollider.isTrigger = true;
            sensor.PointsToCheck = new List<Transform>();
            sensor.MechanicsToToggle = new HashSet<Togglable> { pass };
        });
        // Lit within 3 frames, the door's Bool turns true and the static count rises by one.
        EngineHost.RunFrames(3);
        Assert.True(door.Bool);
        Assert.Equal(activated + 1, EventLogManager.TotalLightSensorsActivatedCount);

        // A roof 3 m up shades the sensor: Bool turns false, and losing the light does not change
        // the count.
        var roof = PlayerWorld.Floor(new Vector3(3f, 3f, 0f), 2f, "Roof");
        EngineHost.RunFrames(3);
        Assert.False(door.Bool);
        Assert.Equal(activated + 1, EventLogManager.TotalLightSensorsActivatedCount);

        // Issue 24 item 25: with no listener on the toggled event a sensor that became lit threw, again each frame.
        player.GetComponentInChildren<EventLogManager>().gameObject.SetActive(false);
        // With the EventLogManager's object inactive, removing the roof lights the sensor again,
        // and the static OnLightSensorActivated event must fire once.
        int calls = 0;
        LM_Toggle_LightActivation.OnLightSensorActivated += () => calls++;
        Object.Destroy(roof);
        EngineHost.RunFrames(3);
        Assert.True(door.Bool);
        Assert.Equal(1, calls);

        // A null collider is expected to disable the sensor on the next frame and log a message.
        sensor.LightCheckCollider = null;
        EngineHost.RunFrame();
        Assert.False(sensor.enabled);
        Assert.Contains(EngineHost.Log, l => l.Contains("Sensor needs a collider"));
    }
}
