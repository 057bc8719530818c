using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using Rewired;
using Steamworks.Data;
using UnityEngine;
using Xunit;

public class G38_G39_G40_Tests : GameTest
{
    /// <summary>
    /// Wraps the out-parameter call so assertions can compare a playback state inline.
    /// </summary>
    static PLAYBACK_STATE State(EventInstance instance)
    {
        instance.getPlaybackState(out PLAYBACK_STATE state);
        return state;
    }

    [Fact]
    public void G38_RoomTonePlaysInsideItsZoneAttenuatedTowardsItsCore()
    {
        // Assigned inside the build callback, so it is only non-null after PlayerWorld.Build
        // returns.
        StudioEventEmitter tone = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            var hall = new GameObject("Hall");
            hall.transform.position = new Vector3(10, 1, 0);
            var outer = hall.AddComponent<BoxCollider>();
            // The outer trigger is centred on x=10 with width 10, so it spans x 5 to 15, and the
            // start point at x=0 lies outside it.
            outer.size = new Vector3(10, 4, 10);
            outer.isTrigger = true;
            tone = hall.AddComponent<StudioEventEmitter>();
            tone.Event = "event:/Ambience/HallTone";
            hall.AddComponent<AudioRoomZone>();
            var core = new GameObject("Core");
            core.transform.SetParent(hall.transform, false);
            var attenuation = hall.AddComponent<RoomToneAttenuation>();
            attenuation.OuterSquarecoll = outer;
            var inner = core.AddComponent<BoxCollider>();
            // The core keeps the hall's position through SetParent(..., false), so the inner box
            // spans x 9 to 11.
            inner.size = new Vector3(2, 4, 2);
            attenuation.InnerSquarecoll = inner;
        });
        Assert.False(tone.IsPlaying());

        // x=6 is 1 unit inside the outer face at x=5, and the inner face is at x=9, 4 units
        // further in; the asserted 0.25 matches that 1/4 fraction.
        player.transform.position = new Vector3(6, 0.9f, 0);
        EngineHost.RunFrames(3);
        Assert.True(tone.IsPlaying());
        tone.EventInstance.getParameterValue("RoomAttenuation", out float level);
        Assert.Equal(0.25f, level, 2);

        // x=-6 is outside the outer box, so the tone is expected to stop.
        player.transform.position = new Vector3(-6, 0.9f, 0);
        EngineHost.RunFrames(3);
        Assert.False(tone.IsPlaying());
    }

    [Fact]
    public void G38_SoundEventControllerPlaysFollowsAndSetsParameters()
    {
        var source = new GameObject("Source").transform;
        SoundEventController controller = null;
        EngineHost.Build(() =>
        {
            controller = new GameObject("Machine").AddComponent<SoundEventController>();
            controller.soundEventInstances = new List<SoundEventInstance>
            {
                new SoundEventInstance { eventName = "event:/Machines/Hum", playFrom = source },
            };
        });
        // One frame runs before PlaySound so the controller's startup has run on the instance
        // list.
        EngineHost.RunFrame();

        controller.PlaySound(0);
        var hum = controller.soundEventInstances[0].eventInstance;
        Assert.Equal(PLAYBACK_STATE.PLAYING, State(hum));
        // The emitter position should follow playFrom after a frame; only y is checked.
        source.position = new Vector3(1, 2, 3);
        EngineHost.RunFrame();
        hum.get3DAttributes(out FMOD.ATTRIBUTES_3D at);
        Assert.Equal(2f, at.position.y);

        // SetParam reads its arguments from the AnimationEvent: intParameter selects the instance,
        // stringParameter names the parameter and floatParameter is the value.
        controller.SetParam(new AnimationEvent { intParameter = 0, stringParameter = "Speed", floatParameter = 0.7f });
        hum.getParameterValue("Speed", out float speed);
        Assert.Equal(0.7f, speed);
        controller.PlayOneShot("event:/Machines/Clunk");
        Assert.Equal("event:/Machines/Clunk", RuntimeManager.PlayedOneShots.Last().Path);

        controller.StopSound(0);
        // Several frames are run before checking, so a stop that lets the event fade out still
        // counts.
        EngineHost.RunFrames(5);
        Assert.NotEqual(PLAYBACK_STATE.PLAYING, State(hum));
    }

    [Fact]
    public void G38_VoiceOverControllerPlaysItsEventsInTurnAndWaitsAtABlank()
    {
        var controller = new GameObject("Narrator").AddComponent<VoiceOverController>();
        // The empty middle entry is the blank at which playback is expected to stop advancing.
        controller.VoiceEvents = new List<string> { "event:/VO/One", "", "event:/VO/Two" };

        // Three calls reach the blank, but only the first event may start an instance.
        controller.PlayNextAudioLog();
        controller.PlayNextAudioLog();
        controller.PlayNextAudioLog();
        Assert.Equal(new[] { "event:/VO/One" }, RuntimeManager.Instances.Select(Path).ToArray());

        // Once the blank is filled, the next two calls play index 1 and then index 2, giving One,
        // Two, Two.
        controller.VoiceEvents[1] = "event:/VO/Two";
        controller.PlayNextAudioLog();
        controller.PlayNextAudioLog();
        Assert.Equal(new[] { "event:/VO/One", "event:/VO/Two", "event:/VO/Two" }, RuntimeManager.Instances.Select(Path).ToArray());
        // The list is exhausted, so a further call must not create a fourth instance.
        controller.PlayNextAudioLog();
        Assert.Equal(3, RuntimeManager.Instances.Count);
    }

    [Fact]
    public void G38_TestSoundTriggerPlaysWhileUIsHeld()
    {
        var emitter = new GameObject("Tester").AddComponent<StudioEventEmitter>();
        emitter.Event = "event:/Test/Beep";
        emitter.gameObject.AddComponent<TestSoundTrigger>();
        Input.SetKey(KeyCode.U, true);
        // Two frames are run with U held; releasing it must stop the emitter within one frame.
        EngineHost.RunFrames(2);
        Assert.True(emitter.IsPlaying());
        Input.SetKey(KeyCode.U, false);
        EngineHost.RunFrame();
        Assert.False(emitter.IsPlaying());
    }

    /// <summary>
    /// Resolves an instance to its event path through its description, so tests can match instances
    /// by name.
    /// </summary>
    static string Path(EventInstance instance)
    {
        instance.getDescription(out EventDescription description);
        description.getPath(out string path);
        return path;
    }

    [Fact]
    public void G40_AchievementsAndStatsReachSteamOnlyWhenSignedIn()
    {
        var manager = new GameObject("Achievements").AddComponent<SteamAchievementManager>();
        // With sign-in forced to fail, the launch should request a quit and the achievement must
        // stay locked.
        Steamworks.SteamClient.InitFails = true;
        new GameObject("Steam").AddComponent<SteamManager>().LaunchTheGameViaSteam();
        manager.TriggerAchievement(AchievementData.AchievementName.FoundLux);
        Assert.False(new Achievement("FoundLux").State);
        Assert.True(EngineHost.QuitRequested);

        Steamworks.SteamClient.InitFails = false;
        new GameObject("Steam").AddComponent<SteamManager>().LaunchTheGameViaSteam();
        manager.TriggerAchievement(AchievementData.AchievementName.FoundLux);
        // Stat increments accumulate: 2 + 1 = 3, which the progress text then reports against the
        // goal of 10 as "DieHard 3/10".
        manager.AddToStats("STAT_DEATHS", 2);
        manager.AddToStats("STAT_DEATHS", 1);
        manager.IndicateStatsProgress("DieHard", "STAT_DEATHS", 10);

        Assert.True(new Achievement("FoundLux").State);
        Assert.Equal(3, manager.GetStatInt("STAT_DEATHS"));
        Assert.Contains("DieHard 3/10", Steamworks.SteamUserStats.ProgressShown);

        // Resetting with true clears both achievements and stats, so the stat returns to 0.
        manager.ManualResetAchievements(true);
        Assert.False(new Achievement("FoundLux").State);
        Assert.Equal(0, manager.GetStatInt("STAT_DEATHS"));
        Assert.Equal(BuildManager.CURRENT_VERSION, manager.GetSteamVersion());
    }

    /// <summary>
    /// A joystick counts as the gamepad here; the keyboard is used as the non-gamepad case.
    /// </summary>
    static Rewired.Joystick Gamepad() => new Rewired.Joystick(0, "Xbox Controller", "Xbox Controller", System.Guid.Empty, "A");

    [Fact]
    public void G39_GameplayVibrationReachesTheGamepadScaledByTheSetting()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 12f, 0f));
        var pad = PlayerWorld.Pad;
        pad.controllers.lastActiveController = Gamepad();
        var vibration = player.GetComponentInChildren<VibrationManager>();
        // VibrationStrength 0.5 scales every level: the 0.8 impulse becomes 0.4 on each motor
        // while the 0.25 duration passes through unchanged.
        player.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength = 0.5f;
        pad.VibrationCalls.Clear();

        vibration.ImpulseVibration(0.8f, 0.25f);
        Assert.Equal(new[] { (0, 0.4f, 0.25f), (1, 0.4f, 0.25f) }, pad.VibrationCalls.Select(c => (c.Motor, c.Level, c.Duration)));

        pad.VibrationCalls.Clear();
        // The curve is flat at 1, so once scaled by 0.5 a level of 0.5 on motor 1 is expected,
        // sent with a negative duration, and a stop call is expected last.
        vibration.CurveVibration(AnimationCurve.Linear(0f, 1f, 1f, 1f), 0.1f, 1f);
        EngineHost.RunFrames(10);
        Assert.Contains(pad.VibrationCalls, c => c.Motor == 1 && c.Level == 0.5f && c.Duration < 0f);
        Assert.True(pad.VibrationCalls.Last().IsStop);

        pad.VibrationCalls.Clear();
        EngineHost.RunFrames(120); // falls to the floor from 12 m and lands hard
        Assert.Contains(pad.VibrationCalls, c => c.Motor == 0 && c.Level > 0f && c.Duration > 0f);

        pad.VibrationCalls.Clear();
        // Both motors are expected at 0.25 for inputs of 1 while the strength setting is still
        // 0.5.
        vibration.PhotonConnectorVibration(1f, 1f);
        Assert.Equal(new[] { (0, 0.25f), (1, 0.25f) }, pad.VibrationCalls.Select(c => (c.Motor, c.Level)));
        GameObject.Find("Lamp").SetActive(false); // the floor goes dark: the player sinks, the pad rumbles more and more
        pad.VibrationCalls.Clear();
        EngineHost.RunFrames(30);
        // Motor 0's level is compared between the first and last calls of the 30 frames, expecting
        // a rise as the player sinks.
        Assert.True(pad.VibrationCalls.Last(c => c.Motor == 0).Level > pad.VibrationCalls.First(c => c.Motor == 0).Level);
    }

    [Fact]
    public void G39_NoVibrationOnKeyboardOrWhenTurnedOff()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        var pad = PlayerWorld.Pad;
        var vibration = player.GetComponentInChildren<VibrationManager>();
        // With the keyboard as the last active controller, only stop calls may reach the pad.
        pad.controllers.lastActiveController = ReInput.controllers.Keyboard;
        pad.VibrationCalls.Clear();
        vibration.ImpulseVibration(1f, 1f);
        vibration.PhotonConnectorVibration(1f, 1f);
        Assert.DoesNotContain(pad.VibrationCalls, c => !c.IsStop);

        pad.controllers.lastActiveController = Gamepad();
        // A strength of 0 must block the impulse; the 130 frames give the manager's slow check
        // time to send a stop.
        player.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength = 0f;
        vibration.ImpulseVibration(1f, 1f);
        EngineHost.RunFrames(130); // the manager stops the motors on its slow check while vibration is off
        Assert.DoesNotContain(pad.VibrationCalls, c => !c.IsStop);
        Assert.Contains(pad.VibrationCalls, c => c.IsStop);
    }

    [Fact]
    public void G39_ADisabledVibrationManagerNoLongerRumblesOnAPickup()
    {
        // Issue 24 item 22: the pickup handler stayed on its static event when the manager was disabled, so a pickup still rumbled.
        PortableObject crate = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
            crate = G7_G13_PlayerActionTests.Portable<PortableObject>("Crate", new Vector3(0f, 1.6f, 1f)));
        PlayerWorld.Pad.controllers.lastActiveController = Gamepad();
        player.GetComponentInChildren<VibrationManager>().enabled = false;
        PlayerWorld.Pad.VibrationCalls.Clear();

        PlayerWorld.Press("Interact");
        Assert.True(crate.Carried);
        Assert.DoesNotContain(PlayerWorld.Pad.VibrationCalls, c => c.Level > 0f); // the carried crate's photon rumble is 0 without a beam
    }

    [Fact]
    public void G38_JumpAndLandingSoundsCarryTheSurfaceAndImpact()
    {
        // The floor is tagged Metal during build, and the surface check must report it within 10
        // frames before the jump.
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ => GameObject.Find("Floor").AddComponent<Surface>().MySurface = Surface.SurfaceType.Metal);
        EngineHost.RunFrames(10);
        Assert.Equal((int)Surface.SurfaceType.Metal, SurfaceChecker.SURFACE_INDEX);
        // Clearing the instances first leaves only the jump, landing and footstep events for the
        // Assert.Single checks.
        RuntimeManager.Instances.Clear();

        PlayerWorld.Press("Jump");
        // 80 frames give the jump time to rise and land again, so that each of the two events
        // appears exactly once.
        EngineHost.RunFrames(80);

        var jump = Assert.Single(RuntimeManager.Instances, i => Path(i) == "event:/Character/Jump");
        jump.getParameterValue("Surface", out float surface);
        // 2 is the expected Surface parameter for the Metal floor on the jump event.
        Assert.Equal(2f, surface);
        var land = Assert.Single(RuntimeManager.Instances, i => Path(i) == "event:/Character/Land");
        land.getParameterValue("Pov_VerticalSpeed", out float impact);
        Assert.True(impact > 1f, "impact " + impact);

        player.Common.CharacterAudio.MyAudioClass.FootStep();
        var step = RuntimeManager.Instances.Last();
        Assert.Equal("event:/Character/Footsteps", Path(step));
        step.getParameterValue("POVSpeed", out float speed);
        // The footstep's POVSpeed parameter must equal the rigidbody's current speed.
        Assert.Equal(player.Common.PlayerRigidbody.velocity.magnitude, speed);
    }

    // Steam signs in first (its title-scene load finds no scene list yet), then the player's world is built.
    static Player_Manager SignedIn(System.Action<GameObject> extra)
    {
        // The launch runs before the world is built, as the existing note explains.
        new GameObject("Steam").AddComponent<SteamManager>().LaunchTheGameViaSteam();
        return PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: extra);
    }

    [Fact]
    public void G40_ScreenshotUnlocksNoPicturesOnceAndPromptsTheNarrator()
    {
        int prompted = 0;
        // TriggerScene.Counter records each narrator prompt, so the test can check that it fires
        // only once.
        SignedIn(_ => new GameObject("NoPhotographs").AddComponent<NoPhotographsAchievement>().VoiceToPlayWhenInMidwayHub = TriggerScene.Counter("Prompt", () => prompted++));

        // The second screenshot comes a frame later, after the component removed itself, so it
        // must not prompt again.
        Steamworks.SteamScreenshots.TriggerScreenshot();
        EngineHost.RunFrame();
        Steamworks.SteamScreenshots.TriggerScreenshot();

        Assert.True(new Achievement("NoPictures").State);
        Assert.Equal(1, prompted);
        Assert.Null(GameObject.Find("NoPhotographs"));
    }

    [Fact]
    public void G40_MovingWallRecordNeedsSevenRoundsWithTheWallStill()
    {
        MovingWallAchievement wall = null;
        var player = SignedIn(_ =>
        {
            wall = new GameObject("MovingWall").AddComponent<MovingWallAchievement>();
            // worldPositionStays true keeps each zone at its given world position after parenting
            // to the wall.
            BoxCollider Zone(string name, Vector3 at) { var z = Box(name, at); z.transform.SetParent(wall.transform, true); return z; }
            wall.PointA = Zone("A", new Vector3(10, 1, 0));
            wall.PointB = Zone("B", new Vector3(-10, 1, 0));
            wall.WallChecker = Zone("Checker", new Vector3(0, 1, 30));
            wall.WallCollider = Zone("Wall", new Vector3(0, 1, 20));
        });
        // One round visits point A at x=10, then point B at x=-10, with a frame at each.
        void Round()
        {
            foreach (var x in new[] { 10f, -10f })
            {
                player.transform.position = new Vector3(x, 1, 0);
                EngineHost.RunFrame();
            }
        }
        for (int i = 0; i < 5; i++) Round();
        // Moving the wall into the checker zone at z=30 resets the run count, so the five rounds
        // already done are lost.
        wall.WallCollider.transform.position = new Vector3(0, 1, 30);
        EngineHost.RunFrame();
        Assert.Equal(0, wall.RunCount);
        wall.WallCollider.transform.position = new Vector3(0, 1, 20);

        // Six rounds with the wall still give a count of 6 without unlocking; the seventh unlocks
        // and deactivates the object.
        for (int i = 0; i < 6; i++) Round();
        Assert.Equal(6, wall.RunCount);
        Assert.False(new Achievement("MovingWall").State);
        Round();
        Assert.True(new Achievement("MovingWall").State);
        Assert.False(wall.gameObject.activeSelf);
    }

    /// <summary>
    /// A 2x2x2 trigger box, so a point counts as inside within 1 unit of its centre on each axis.
    /// </summary>
    static BoxCollider Box(string name, Vector3 at)
    {
        var go = new GameObject(name);
        go.transform.position = at;
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 2, 2);
        box.isTrigger = true;
        return box;
    }

    [Fact]
    public void G40_StayingCloseLongEnoughOnTheRightDayEnablesTheLookTrigger()
    {
        BurgerFridayAchievement today = null, otherDay = null;
        var player = SignedIn(_ =>
        {
            foreach (var offset in new[] { 0, 1 })
            {
                var go = new GameObject("Burger" + offset);
                var look = go.AddComponent<TriggerLookDirection>();
                look.UsableWithoutTriggerActions = true;
                look.Target = go.transform;
                var burger = go.AddComponent<BurgerFridayAchievement>();
                // The table box sits 1 unit in front of the player's start, so the player is
                // inside it from the first frame.
                burger.Collider = Box("Table", new Vector3(0, 1, 1));
                burger.TimeToBeCloseToObject = 0.5f;
                burger.TriggerDirectionToEnableAfterTime = look;
                // Offset 0 gives today and offset 1 gives tomorrow; % 7 wraps Saturday (6) + 1 to
                // Sunday (0).
                burger.ValidDay = (System.DayOfWeek)(((int)System.DateTime.Now.DayOfWeek + offset) % 7);
                if (offset == 0) today = burger; else otherDay = burger;
            }
        });
        Assert.False(today.TriggerDirectionToEnableAfterTime.enabled);

        EngineHost.RunFrames(40);
        Assert.True(today.TriggerDirectionToEnableAfterTime.enabled);
        Assert.False(today.enabled);
        Assert.False(otherDay.TriggerDirectionToEnableAfterTime.enabled);
        // The other-day component keeps timing past the 0.5 threshold but must not enable its
        // trigger.
        Assert.True(otherDay.Timer > 0.5f);
    }

    [Fact]
    public void G40_CatButtonOpensTheClosedDoorAfterADelayAndUnlocks()
    {
        CatAchievementDoor door = null;
        int closed = 0;
        SignedIn(_ =>
        {
            var open = new GameObject("OpenDoor").AddComponent<TriggerCall>();
            open.gameObject.AddComponent<TA_TriggerAchievement>().MyAchievementType = AchievementData.AchievementName.CatButtonPush;
            door = new GameObject("CatDoor").AddComponent<CatAchievementDoor>();
            door.OpenDoorTrigger = open;
            door.CloseDoorTrigger = TriggerScene.Counter("CloseDoor", () => closed++);
            door.PlaySounds = door.gameObject.AddComponent<TA_PlaySounds>();
            door.DoorAnimator = door.gameObject.AddComponent<Animator>();
            door.CatToShow = new GameObject("Cat");
            var pusher = new GameObject("Button").AddComponent<CatButtonPusher>();
            pusher.RogueButton = pusher.gameObject;
        });
        // The button is expected to have found the door by itself, as the Assert.Same check shows.
        var button = Object.FindObjectOfType<CatButtonPusher>();
        Assert.Same(door, button.CatDoor);
        Assert.False(door.CatToShow.activeSelf);

        // Playing the closing state first makes the push take the opening path, with a delay
        // between 10 and 30 frames.
        door.DoorAnimator.Play("Anim_connection_door_closing");
        EngineHost.RunFrame();
        button.ButtonPush();
        EngineHost.RunFrames(10);
        Assert.False(new Achievement("CatButtonPush").State);
        EngineHost.RunFrames(20);
        Assert.True(new Achievement("CatButtonPush").State);
        Assert.Equal(1, door.OpenCount);

        // With the door open, a push is expected to fire the close trigger once instead.
        door.DoorAnimator.Play("Anim_connection_door_open");
        EngineHost.RunFrame();
        button.ButtonPush();
        Assert.Equal(1, closed);
    }

    [Fact]
    public void G40_CatButtonWithoutADoorHidesItself()
    {
        var button = new GameObject("Button").AddComponent<CatButtonPusher>();
        button.RogueButton = new GameObject("Rogue");
        // With no door in the scene, one frame should hide the rogue button and disable the
        // component.
        EngineHost.RunFrame();
        Assert.False(button.RogueButton.activeSelf);
        Assert.False(button.enabled);
    }
}
