/*
 * Covers input, the screen fade and the crosshair, the credits and HUD labels, and the debug menu.
 * The input tests feed actions and raw controller events into Rewired's player 0 and its
 * controller list, then read them back through the game's InputBase. The fade and HUD tests build
 * their objects inside EngineHost.Build and step frames, counting DoneFading and trigger calls in
 * local counters. The credits, checkpoint, version and debug tests start from the title's main
 * menu, several of them in the first level, and check the live menu, save and debug objects.
 */
using System;
using System.Linq;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class G25_G26_G28_G29_Tests : GameTest
{
    // ---- G28: player input through Rewired ----

    [Fact]
    public void G28_RewiredInputAnswersFromTheFedActions()
    {
        // GetPlayerInput on a fresh InputAccessor returns the Rewired-backed input, as the IsType
        // check below confirms.
        InputBase input = new GameObject("Input").AddComponent<InputAccessor>().GetPlayerInput();
        Player player = ReInput.players.GetPlayer(0);
        // The actions are set on player 0 before the frame runs, so that first frame sees the
        // buttons as just pressed.
        player.SetAxis("MoveHorizontal", 0.5f);
        player.SetAxis("LookVertical", -1f);
        player.SetButton("Interact", true);
        player.SetButton("MenuButton", true);
        EngineHost.RunFrame();

        Assert.IsType<InputRewired>(input);
        // Only the horizontal axis is set, so the movement vector's y stays 0.
        Assert.Equal(new Vector2(0.5f, 0f), input.GetMovementVector());
        Assert.Equal(new Vector2(0f, -1f), input.GetLookVector());
        Assert.True(input.GetMove());
        Assert.True(input.GetInteractDown());
        Assert.True(input.GetMenuButtonDown());
        Assert.False(input.GetJumpDown());
        Assert.True(input.GetAnyInput());

        // On the next frame the still-held button counts as held but no longer as just pressed.
        EngineHost.RunFrame();
        Assert.True(input.GetInteract());
        Assert.False(input.GetInteractDown());

        // After release, the following frame reports Up and no longer held.
        player.SetButton("Interact", false);
        EngineHost.RunFrame();
        Assert.True(input.GetInteractUp());
        Assert.False(input.GetInteract());
    }

    [Fact]
    public void G28_HardwareTypeFollowsTheLastActiveController()
    {
        InputBase input = new GameObject("Input").AddComponent<InputAccessor>().GetPlayerInput();
        // Before any joystick input, the keyboard counts as the current hardware.
        Assert.Equal(InputHardwareType.Keyboard, input.GetCurrentHardwareType());
        Assert.False(input.IsCurrentControllerAJoystick());

        // The first pad's GUID is one the input maps to Playstation4; the second pad has a random
        // GUID the mapping doesn't know.
        var ps4 = new Joystick(0, "Pad", "DualShock 4", new Guid("cd9718bf-a87a-44bc-8716-60a0def28a9f"), 10, 4);
        var unknown = new Joystick(1, "Pad", "Generic", Guid.NewGuid(), 10, 4);
        ReInput.controllers.AddJoystick(ps4);
        ReInput.controllers.AddJoystick(unknown);

        // Pressing a button makes that pad the last active controller.
        ps4.SetButton(0, true);
        Assert.Equal(InputHardwareType.Playstation4, input.GetCurrentHardwareType());
        Assert.True(input.IsCurrentControllerAJoystick());

        // A pad with an unknown GUID falls back to Xbox360 once it becomes the last active
        // controller.
        unknown.SetAxis(0, 1f);
        Assert.Equal(InputHardwareType.Xbox360, input.GetCurrentHardwareType());

        // Any keyboard button makes the keyboard current again.
        ReInput.controllers.Keyboard.SetButton(3, true);
        Assert.Equal(InputHardwareType.Keyboard, input.GetCurrentHardwareType());
    }

    [Fact]
    public void G28_NullInputAnswersNothingAndComplains()
    {
        // InputNull doesn't read Rewired: Interact is held on player 0, yet it reads false.
        var input = new InputNull();
        Rewired.ReInput.players.GetPlayer(0).SetButton("Interact", true);
        EngineHost.RunFrame();

        Assert.False(input.GetInteract());
        Assert.Equal(Vector2.zero, input.GetMovementVector());
        // Each query also logs that input is null, so any use of it shows in the log.
        Assert.Contains(EngineHost.Log, l => l.Contains("Input is null"));
    }

    // ---- G25: screen fade and HUD crosshair ----

    static ScreenFade.Settings FadeSettings(Color from, Color to, float duration, float hold = 0f) =>
        new ScreenFade.Settings { Duration = duration, HoldForSeconds = hold, StartColor = from, EndColor = to };

    [Fact]
    public void G25_StandardFadeDarkensThenFadesBackInAndShowsTheCrosshair()
    {
        ScreenFade fade = null;
        GameplayGUIManager gui = null;
        TriggerCall trigger = null;
        EngineHost.Build(() =>
        {
            trigger = new GameObject("Trigger").AddComponent<TriggerCall>();
            var hud = new GameObject("HUD");
            gui = hud.AddComponent<GameplayGUIManager>();
            gui.CrosshairImage = hud.AddComponent<Image>();
            gui.CrosshairInteractAnimator = hud.AddComponent<Animator>();
            var fadeGo = new GameObject("Fade");
            fade = fadeGo.AddComponent<ScreenFade>();
            fade.Image = fadeGo.AddComponent<RawImage>();
            fade.StandardFadeOut = FadeSettings(Color.clear, Color.black, 1f);
            fade.StandardFadeIn = FadeSettings(Color.black, Color.clear, 1f);
        });
        EngineHost.RunFrame();
        // Hiding the GUI first shows that the fade itself turns the crosshair back on.
        gui.HideGameGUI(true);
        int done = 0;
        // The counters record each DoneFading and trigger call, so the test can check how many
        // fire in each phase.
        fade.DoneFading += () => done++;
        int triggered = 0;
        trigger.OnTriggerActivated += () => triggered++;

        // The fade runs out with the trigger, then back in with the StandardFadeIn settings, both
        // lasting 1 s.
        fade.StandardFade(true, trigger);
        // After 25 frames the 1 s fade is expected to be about half done, with alpha 0.4 to 0.6,
        // which fits frames of about 0.02 s.
        EngineHost.RunFrames(25);
        Assert.True(fade.CurrentlyFading);
        Assert.InRange(fade.Image.color.a, 0.4f, 0.6f);
        Assert.False(gui.CrosshairImage.enabled);

        // After 51 frames in all, the fade-out is over: DoneFading and the trigger have each fired
        // once, the fade-in has begun, and the crosshair is back.
        EngineHost.RunFrames(26);
        Assert.Equal(1, done);
        Assert.Equal(1, triggered); // Issue 24 item 29: the fade-out's trigger was lost to the fade-in's settings
        Assert.True(fade.CurrentlyFading); // the fade-in follows
        Assert.True(gui.CrosshairImage.enabled);

        // Another 51 frames end the fade-in, so DoneFading fires a second time while the trigger
        // stays at one call.
        EngineHost.RunFrames(51);
        Assert.False(fade.CurrentlyFading);
        Assert.Equal(2, done);
        Assert.Equal(1, triggered);
        // The alpha is compared to 3 decimal places, since the fade-in ends on clear.
        Assert.Equal(0f, fade.Image.color.a, 3);
    }

    [Fact]
    public void G25_CustomFadeHoldsItsColourAndCallsItsTrigger()
    {
        ScreenFade fade = null;
        TriggerCall trigger = null;
        EngineHost.Build(() =>
        {
            var fadeGo = new GameObject("Fade");
            fade = fadeGo.AddComponent<ScreenFade>();
            fade.Image = fadeGo.AddComponent<RawImage>();
            trigger = new GameObject("Trigger").AddComponent<TriggerCall>();
        });
        int triggered = 0;
        trigger.OnTriggerActivated += () => triggered++;
        // With Instant, the colour jumps to white, then holds it for 0.5 s before the trigger
        // runs.
        var settings = FadeSettings(Color.clear, Color.white, 0f, 0.5f);
        settings.Instant = true;
        settings.CallTriggerOnCompletion = true;
        settings.TriggerToCallOnCompletion = trigger;

        fade.Fade(settings);
        // Ten frames, about 0.2 s, fall within the hold, so the trigger hasn't fired yet.
        EngineHost.RunFrames(10);
        Assert.Equal(Color.white, fade.Image.color);
        Assert.Equal(0, triggered);

        // Thirty frames in all pass the 0.5 s hold, so the fade ends, still white, and the trigger
        // is called once.
        EngineHost.RunFrames(20);
        Assert.False(fade.CurrentlyFading);
        Assert.Equal(Color.white, fade.Image.color);
        Assert.Equal(1, triggered);
    }

    [Fact]
    public void G25_CrosshairShowsInteractWhileAClientAsksEachFrame()
    {
        GameplayGUIManager gui = null;
        Animator animator = null;
        EngineHost.Build(() =>
        {
            var hud = new GameObject("HUD");
            gui = hud.AddComponent<GameplayGUIManager>();
            gui.CrosshairImage = hud.AddComponent<Image>();
            gui.CrosshairInteractAnimator = animator = hud.AddComponent<Animator>();
        });
        EngineHost.RunFrame();
        // The first manager takes the Instance slot on its first frame.
        Assert.Same(gui, GameplayGUIManager.Instance);

        // DisplayInteractionGUI sets the interact state for the next frame only.
        gui.DisplayInteractionGUI();
        EngineHost.RunFrame();
        Assert.True(animator.GetBool("InteractState"));
        Assert.False(animator.GetBool("IdleState"));

        // With no new call, the frame after that goes back to idle, so a client has to ask on
        // every frame.
        EngineHost.RunFrame();
        Assert.False(animator.GetBool("InteractState"));
        Assert.True(animator.GetBool("IdleState"));

        // While the GUI is hidden, a request is ignored and the crosshair stays off.
        gui.HideGameGUI(true);
        gui.DisplayInteractionGUI();
        EngineHost.RunFrame();
        Assert.False(gui.CrosshairImage.enabled);
        Assert.False(animator.GetBool("InteractState"));

        GameplayGUIManager second = null;
        // A second manager destroys itself on its first frame, leaving the first one as Instance.
        EngineHost.Build(() =>
        {
            second = new GameObject("HUD2").AddComponent<GameplayGUIManager>();
            second.CrosshairInteractAnimator = second.gameObject.AddComponent<Animator>();
        });
        EngineHost.RunFrame();
        Assert.True(second == null);
        Assert.Same(gui, GameplayGUIManager.Instance);
    }

    // ---- G26: credits, version label, checkpoint icon, speedrun HUD ----

    static MenuManager StartInFirstLevel()
    {
        var menu = MenuRun.StartToMainMenu();
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        return menu;
    }

    /// <summary>
    /// Holds or releases MenuButton on player 0, then runs the given number of frames.
    /// </summary>
    static void HoldMenuButton(bool held, int frames)
    {
        ReInput.players.GetPlayer(0).SetButton("MenuButton", held);
        EngineHost.RunFrames(frames);
    }

    [Fact]
    public void G26_HoldingTheMenuButtonSkipsTheCreditsToTheTitleWherePlayStillStartsTheLevel()
    {
        var menu = MenuRun.StartToMainMenu();
        // vSync starts at 0 so that the credits' change to 1, and the later return to 0, can both
        // be seen.
        QualitySettings.vSyncCount = 0;
        MenuRun.Click("Extras");
        MenuRun.Click("Credits");
        MenuRun.RunUntilLoaded(BuildManager.END_CREDITS);
        var credits = UnityEngine.Object.FindObjectOfType<EndCredits>();
        int ended = 0;
        credits.TriggerToCallAfterCreditsHaveEnded.OnTriggerActivated += () => ended++;
        Assert.Equal(MenuManager.MenuType.EndCredits, menu.CurrentMenu);
        Assert.IsType<Player_State_Useless>(Player_Manager.Instance.CurrentState);
        Assert.False(GameplayGUIManager.Instance.CrosshairImage.enabled);
        Assert.Equal(1, QualitySettings.vSyncCount);

        // Thirty frames of holding show the prompt and fill the quit bar partway, between 0.3 and
        // 0.5.
        HoldMenuButton(true, 30);
        Assert.True(credits.QuitPrompt.gameObject.activeSelf);
        Assert.InRange(credits.QuitBar.fillAmount, 0.3f, 0.5f);
        // Thirty frames after release hide the prompt and empty the bar, so the hold must be
        // unbroken to count.
        HoldMenuButton(false, 30);
        Assert.False(credits.QuitPrompt.gameObject.activeSelf);
        Assert.Equal(0f, credits.QuitBar.fillAmount);
        Assert.Equal(0, ended);

        // 110 held frames fill the bar: the end trigger fires once, the scroll stops, and vSync
        // goes back to 0.
        HoldMenuButton(true, 110);
        Assert.Equal(1, ended);
        Assert.Equal(0f, credits.ScrollingCredits.speed);
        Assert.Equal(0, QualitySettings.vSyncCount);

        HoldMenuButton(false, 1);
        MenuRun.RunUntilLoaded(GameScenes.TitleScene);
        // The fade-in log lines are counted before Play, so the next assert can require exactly
        // one more for the level load.
        int fadeIns = EngineHost.Log.Count(l => l.StartsWith("Fading in after loading"));
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        Assert.IsType<Player_State_Standard>(Player_Manager.Instance.CurrentState);
        Assert.True(Vector3.Distance(new Vector3(0f, 1f, -5f), Player_Manager.Instance.transform.position) < 0.5f);
        // Exactly one new fade-in line means the load after the credits faded in once.
        Assert.Equal(fadeIns + 1, EngineHost.Log.Count(l => l.StartsWith("Fading in after loading")));
    }

    [Fact]
    public void G26_CheckpointIconFillsOnSaveAndTurnsRedOnFailure()
    {
        var menu = StartInFirstLevel();
        var icon = menu.CheckpointIndicator.MyImage;
        // The icon stays hidden while nothing saves, even after 60 frames in the level.
        EngineHost.RunFrames(60);
        Assert.False(icon.enabled);

        // SaveAll shows the icon in white and fills it over time: between 0.3 and 0.6 after 20
        // frames, then hidden again 30 frames later.
        SaveManager.SaveAll();
        EngineHost.RunFrames(20);
        Assert.True(icon.enabled);
        Assert.Equal(Color.white, icon.color);
        Assert.InRange(icon.fillAmount, 0.3f, 0.6f);
        EngineHost.RunFrames(30);
        Assert.False(icon.enabled);

        // a global save condition that is not met: a checkpoint asking the conditions each step fails to save
        EngineHost.Build(() =>
        {
            // The condition requires the player to be inside a box 100 units away, which is never
            // met while the player stays near the anchor.
            var condition = new GameObject("Condition").AddComponent<SaveCondition_InsideBoundaryBox>();
            condition.BoundaryBoxINeedToBeInside = new GameObject("FarBox").AddComponent<BoxCollider>();
            condition.BoundaryBoxINeedToBeInside.transform.position = new Vector3(100f, 0f, 0f);
        });
        EngineHost.RunFrame();
        // LogCheckpointing makes each failed check write its reason to the log.
        SaveCondition_Base.LogCheckpointing = true;
        // Across 40 frames the conditions keep failing, which leaves the checkpoint icon shown in
        // red.
        for (int i = 0; i < 40; i++)
        {
            Assert.False(SaveCondition_Base.AllConditionsAreMet());
            EngineHost.RunFrame();
        }
        Assert.Contains(EngineHost.Log, l => l.Contains("Object is not INSIDE the boundary box"));
        Assert.True(icon.enabled);
        Assert.Equal(Color.red, icon.color);
    }

    [Fact]
    public void G26_VersionLabelAndPuzzleNameOnLevelLoad()
    {
        var menu = StartInFirstLevel();
        var gui = menu.VersionBuildGUI;
        Assert.Equal("v. 1.09", gui.VersionName.text);
        // The puzzle name stays hidden until ShowPuzzleName is toggled, and the toggle returns the
        // new state as text.
        Assert.False(gui.PuzzleName.enabled);

        Assert.Equal("True", DebugChanger.ShowPuzzleName());
        // Loading level 1 through the root manager then shows its scene name as the puzzle name;
        // the loop caps the wait at 300 frames.
        GameplayChanger.LoadSpecificLevelViaRootManager(1);
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != GameScenes.Levels[1]; i++) EngineHost.RunFrame();
        Assert.True(gui.PuzzleName.enabled);
        Assert.Equal(GameScenes.Levels[1], gui.PuzzleName.text);
    }

    [Fact]
    public void G26_SpeedrunHudShowsTheLevelNumberTimesAndCounters()
    {
        StartInFirstLevel();
        SpeedRunningManager hud = null;
        EngineHost.Build(() =>
        {
            var go = GameScenes.UIObject("SpeedRun", null);
            hud = go.AddComponent<SpeedRunningManager>();
            // A local helper that makes a named child Text under the HUD object.
            Text T(string n) => GameScenes.UIObject(n, go.transform, typeof(Text)).GetComponent<Text>();
            hud.LevelTime = T("LevelTime"); hud.TotalTime = T("TotalTime"); hud.LevelDeaths = T("LevelDeaths"); hud.TotalDeaths = T("TotalDeaths");
            hud.Pickups = T("Pickups"); hud.ButtonsPushed = T("ButtonsPushed"); hud.Jumps = T("Jumps");
        });
        // An active speedrun HUD allows noclip, and turning the HUD off takes that away again.
        Assert.True(DebugChanger.CanEnableNoClip);
        // The jump total is read before the jump, so the label must show one more.
        int jumps = EventLogManager.TotalJumpCount;

        PlayerWorld.Press("Jump");
        EngineHost.RunFrames(10);

        // The level time starts with the one-based level number, (1) for the first level.
        Assert.StartsWith("(1) - 00:00:", hud.LevelTime.text);
        // The total time is shown as two-digit hours, minutes and seconds.
        Assert.Matches(@"^\d\d:\d\d:\d\d$", hud.TotalTime.text);
        Assert.Equal(EventLogManager.TotalDeaths.ToString(), hud.TotalDeaths.text);
        Assert.Equal((jumps + 1).ToString(), hud.Jumps.text);

        hud.gameObject.SetActive(false);
        Assert.False(DebugChanger.CanEnableNoClip);
    }

    // ---- G29: debug menu ----

    [Fact]
    public void G29_DebugKeysOpenTheDebugMenuWhoseButtonsRunCommands()
    {
        var menu = MenuRun.StartToMainMenu();
        MenuRun.Click("Settings");
        MenuRun.Click("Graphics"); // without the keys: the graphics menu
        Assert.True(menu.GraphicsMenu.activeSelf);
        Assert.False(DebugChanger.DEBUG_MODE);
        MenuRun.PressMenuButton();

        // All five debug keys are held together for one frame and are still down when Graphics is
        // clicked, then released.
        var keys = new[] { menu.DebugKey1, menu.DebugKey2, menu.DebugKey3, menu.DebugKey4, menu.DebugKey5 };
        foreach (var key in keys) Input.SetKey(key, true);
        EngineHost.RunFrame();
        MenuRun.Click("Graphics");
        foreach (var key in keys) Input.SetKey(key, false);

        Assert.True(DebugChanger.DEBUG_MODE);
        Assert.True(menu.DebugMenu.activeSelf);
        Assert.False(menu.GraphicsMenu.activeSelf);
        var creator = menu.DebugReferenceManager.SettingsButtonUiCreator;
        // The debug menu builds one category button per panel, in this order.
        Assert.Equal(new[] { "Debug", "Optimization", "Trailer", "Steam" }, creator.ButtonPanel.Cast<Transform>().Select(t => t.name));
        Assert.Contains(creator.SettingsPanel.Cast<Transform>(), t => t.name == "UnlockAllLevels");

        MenuRun.Click("Debug");
        // Ten settings show under Debug, and SteamInfo isn't among them.
        var shown = creator.SettingsPanel.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
        Assert.Equal(10, shown.Length);
        Assert.DoesNotContain("SteamInfo", shown);

        MenuRun.Click("UnlockAllLevels");
        // The debug unlock sets the highest unlocked level to 9001, and the button's label adds
        // the value the command returned.
        Assert.Equal(9001, menu.GameSaveManager.ProgressData.HighestUnlockedLevel);
        Assert.Equal("UnlockAllLevels 9001", creator.SettingsPanel.Find("UnlockAllLevels").GetComponentInChildren<Text>().text);
        MenuRun.Click("GetCurrentPlayerState");
        // Command buttons show their name followed by the command's result.
        Assert.Equal("GetCurrentPlayerState Player_State_Useless", creator.SettingsPanel.Find("GetCurrentPlayerState").GetComponentInChildren<Text>().text);

        // Issue 22 item 15: a slider whose range leaves out 0 wrote its minimum over the setting it was made for.
        var exposed = new ExposedSetting();
        // The Range of 1 to 10 leaves out 0, and the field's 7 must survive being turned into a
        // slider, both on the object and on the slider.
        ReflectionFieldRetriever.CreateSettingsForAllFields(exposed, creator);
        Assert.Equal(7f, exposed.Diffusion);
        Assert.Equal(7f, creator.SettingsPanel.Find("ExposedSetting_Diffusion").GetComponent<Slider>().value);
    }

    /// <summary>
    /// The Range attribute gives the slider its limits, and 7 is the value both sides must keep.
    /// </summary>
    class ExposedSetting { [Range(1f, 10f)] public float Diffusion = 7f; }

    [Fact]
    public void G29_DebugCommandsReportTheirResults()
    {
        var menu = StartInFirstLevel();

        // The DLC commands return the package id as text and open that package's store overlay.
        Assert.Equal(SteamManager.LIGHTMATTER_DLC_UPGRADE.ToString(), DebugChanger.DLC_UPGRADE_PACKAGE());
        Assert.Equal(SteamManager.LIGHTMATTER_DLC_UPGRADE, SteamFriends.StoreOverlaysOpened.Last().Value);
        Assert.Equal(SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID.ToString(), DebugChanger.DLC_FULL_GAME());
        // One scene has been activated so far, the first level.
        Assert.Equal("1", DebugChanger.GetScenesActivated());
        Assert.Equal("Player_State_Standard", DebugChanger.GetCurrentPlayerState());

        // Toggle commands return the new state: the indicator was on, so it is now off.
        Assert.Equal("False", DebugChanger.ToggleCheckpointIndicator());
        Assert.False(menu.CheckpointIndicator.enabled);
        Assert.Equal("True", GameplayChanger.DisableShadowSinking());
        Assert.True(ShadowFinder.SHADOW_SINKING_DISABLED);
        Assert.Equal("0", GameplayChanger.ClearAllSaveData());
        Assert.Equal("True", DebugChanger.RemoteTrigger());
    }
}
