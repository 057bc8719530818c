/*
 * Drives the real menus from a first start. MenuRun loads scene 0 with an emptied data folder,
 * clicks the intro's button and returns the main menu. It then works controls by name through
 * EventSystem clicks and direct value changes. The G18 to G21 tests open one settings submenu each
 * and change sliders, dropdowns and toggles. They read the effect back from FMOD buses, quality
 * settings, camera components, Rewired maps, label texts and the saved settings data, and some go
 * back to the main menu or into the first level.
 */
using System;
using System.IO;
using System.Linq;
using FMODUnity;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game started as the host starts it: the first scene, the intro's button, the title screen's main menu.
static class MenuRun
{
    public static MenuManager StartToMainMenu()
    {
        // The folder name carries the process id, so separate test processes get separate folders.
        string data = Path.Combine(Path.GetTempPath(), "menus-tests-" + Environment.ProcessId);
        if (Directory.Exists(data)) Directory.Delete(data, true); // a first run: no progress or settings file yet
        // The folder is handed over before scene 0 loads, so the game finds it empty.
        GameScenes.Setup(data);
        SceneManager.LoadScene(0);
        // Ten frames bring the intro up. The click leaves the intro, and two more frames let the
        // main menu take over.
        EngineHost.RunFrames(10);
        Click("PlayTheGame");
        EngineHost.RunFrames(2);
        return Player_Manager.Instance.Common.MenuManager;
    }

    // The EventSystem's part of a mouse click on a visible button, then one frame.
    public static void Click(string name)
    {
        // Only active buttons match. First throws when no visible button has the name, so a
        // missing or hidden button fails the test at this point.
        var button = UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.IsActive() && b.name == name);
        // Only the click handler runs. No pointer-down is sent, so the selection is not changed by
        // it.
        ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        EngineHost.RunFrame();
    }

    /// <summary>
    /// Uses the same visible-by-name rule as Click, and throws when nothing matches.
    /// </summary>
    public static T Control<T>(string name) where T : Selectable =>
        UnityEngine.Object.FindObjectsOfType<T>().First(s => s.IsActive() && s.name == name);

    public static void PressMenuButton()
    {
        // The button is held for one frame and released on the next, so the game sees one full
        // press.
        ReInput.players.GetPlayer(0).SetButton("MenuButton", true);
        EngineHost.RunFrame();
        ReInput.players.GetPlayer(0).SetButton("MenuButton", false);
        EngineHost.RunFrame();
    }

    // Frames until the scene is active and the manual load is over, then a few more.
    public static void RunUntilLoaded(string scene)
    {
        // Runs at most 400 frames. The loop stops once the named scene is active and no manual
        // load is in progress. If that never happens, the test goes on and its later asserts fail.
        for (int i = 0; i < 400 && (SceneManager.GetActiveScene().name != scene || Loading_RootManager.CurrentlyLoadingManualScene); i++) EngineHost.RunFrame();
        EngineHost.RunFrames(5);
    }

    public static float BusVolume(string path)
    {
        // Reads the volume that FMOD holds for the bus, not the value the menu stores.
        RuntimeManager.GetBus(path).getVolume(out float volume);
        return volume;
    }
}

public class G18_G21_SettingsMenuTests : GameTest
{
    /// <summary>
    /// Read through the live MenuManager on each use, so it follows whatever the save manager holds
    /// at that moment.
    /// </summary>
    static GameSettingsData Settings => Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData;

    /// <summary>
    /// Expects the main menu to be showing, since the Settings button has to be visible.
    /// </summary>
    static void OpenSettings(string subMenu)
    {
        MenuRun.Click("Settings");
        MenuRun.Click(subMenu);
    }

    // ---- G18: audio settings ----

    [Fact]
    public void G18_AudioSlidersSetTheBusesAndTheSettings()
    {
        MenuRun.StartToMainMenu();
        OpenSettings("Audio");

        // Values are set on the sliders directly. The asserts then show that the settings and
        // buses follow the value change.
        MenuRun.Control<Slider>("MasterVolume").value = 0.3f;
        MenuRun.Control<Slider>("EffectsVolume").value = 0.6f;
        MenuRun.Control<Slider>("VoiceVolume").value = 0.2f;
        EngineHost.RunFrame();

        Assert.Equal(0.3f, MenuRun.BusVolume(GameSettingsData.MASTER_BUS));
        // The one effects slider drives six buses: effects, character and ambient, each with its
        // indirect-reverb bus.
        foreach (var bus in new[] { GameSettingsData.EFFECTS_BUS, GameSettingsData.INDIRECT_REVERB_EFFECT_BUS, GameSettingsData.CHARACTER_BUS,
                                    GameSettingsData.INDIRECT_REVERB_CHARACTER_BUS, GameSettingsData.AMBIENT_BUS, GameSettingsData.INDIRECT_REVERB_AMBIENT_BUS })
            Assert.Equal(0.6f, MenuRun.BusVolume(bus));
        // The voice slider lands on the voice reverb bus. The music bus, left alone, stays at 1.
        Assert.Equal(0.2f, MenuRun.BusVolume(GameSettingsData.VOICE_BUS_REVERB));
        Assert.Equal(1f, MenuRun.BusVolume(GameSettingsData.MUSIC_BUS));
        Assert.Equal(0.3f, Settings.MasterVolume);
        Assert.Equal(0.6f, Settings.EffectsVolume);
        Assert.Equal(0.2f, Settings.VoiceVolume);
    }

    [Fact]
    public void G18_RestoreDefaultsPutsTheBusesBackAndTrailerModeKeepsMusicMuted()
    {
        MenuRun.StartToMainMenu();
        OpenSettings("Audio");
        MenuRun.Control<Slider>("MasterVolume").value = 0.1f;
        MenuRun.Control<Slider>("MusicVolume").value = 0.4f;

        // Restore puts the master bus back to 1, and moves the music slider and setting back to 1
        // as well.
        MenuRun.Click("RestoreAudio");
        Assert.Equal(1f, MenuRun.BusVolume(GameSettingsData.MASTER_BUS));
        Assert.Equal(1f, MenuRun.Control<Slider>("MusicVolume").value);
        Assert.Equal(1f, Settings.MusicVolume);

        // In trailer mode, the music slider still stores 0.7 in the settings, but the music bus
        // stays at 0.
        BuildManager.ToggleTrailerMode(true);
        MenuRun.Control<Slider>("MusicVolume").value = 0.7f;
        Assert.Equal(0f, MenuRun.BusVolume(GameSettingsData.MUSIC_BUS));
        Assert.Equal(0.7f, Settings.MusicVolume);
    }

    // ---- G19: graphics settings ----

    [Fact]
    public void G19_LowPresetSetsQualityAndTurnsCameraEffectsOff()
    {
        MenuRun.StartToMainMenu();
        OpenSettings("Graphics");
        var common = Player_Manager.Instance.Common;

        // Index 0 is the low preset. The asserts show that it writes shadow settings, SSR
        // downsample, the three camera effects and bloom fast mode, and that the dropdown keeps
        // showing 0.
        MenuRun.Control<Dropdown>("OverallQuality").value = 0;
        EngineHost.RunFrame();

        Assert.Equal(0, Settings.OverallQuality);
        Assert.Equal(0, Settings.ShadowMapResolution);
        Assert.Equal(ShadowResolution.Low, QualitySettings.shadowResolution);
        Assert.Equal(100f, QualitySettings.shadowDistance);
        Assert.Equal(4, common.SSR.ssrDownsample);
        Assert.False(common.HxVolumetricCamera.enabled);
        Assert.False(common.TemporalReprojection.enabled);
        Assert.False(common.AdaptiveSharpness.enabled);
        common.DefaultCameraPostProcessVolume.profile.TryGetSettings(out Bloom bloom);
        Assert.True(bloom.fastMode.value);
        Assert.Equal(0, MenuRun.Control<Dropdown>("OverallQuality").value);

        MenuRun.Control<Slider>("FieldOfView").value = 70f;
        MenuRun.Control<Dropdown>("VSync").value = 0;
        // Frame-rate index 2 gives a target of 60. VSync index 0 gives a vSyncCount of 0.
        MenuRun.Control<Dropdown>("FrameRate").value = 2;
        Assert.Equal(70f, common.PlayerCamera.fieldOfView);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void G19_ChangingOneEffectMakesTheQualityCustom()
    {
        MenuRun.StartToMainMenu();
        OpenSettings("Graphics");
        var common = Player_Manager.Instance.Common;
        // No frame runs between these changes, so the asserts rely on each change being applied
        // when the value is set.
        MenuRun.Control<Dropdown>("OverallQuality").value = 0;

        // Anti-aliasing 1 turns temporal reprojection on, and volumetric lighting 3 turns it on at
        // full resolution. Either change marks the quality as 4, custom, in both the settings and
        // the dropdown.
        MenuRun.Control<Dropdown>("AntiAliasing").value = 1;
        MenuRun.Control<Dropdown>("VolumetricLighting").value = 3;

        Assert.True(common.TemporalReprojection.enabled);
        Assert.True(common.HxVolumetricCamera.enabled);
        Assert.Equal(HxVolumetricCamera.Resolution.Full, common.HxVolumetricCamera.resolution);
        Assert.Equal(4, Settings.OverallQuality);
        Assert.Equal(4, MenuRun.Control<Dropdown>("OverallQuality").value);
        Assert.Equal(0, Settings.ShadowMapResolution); // the rest of the preset stays
    }

    [Fact]
    public void G19_UnknownScreenResolutionFromTheFileFallsBackToTheLast()
    {
        var menu = MenuRun.StartToMainMenu();
        OpenSettings("Graphics");
        MenuRun.Control<Dropdown>("ScreenResolution").value = 0;
        Assert.Equal(Screen.resolutions[0].width, Screen.width);
        // A resolution index past the end of Screen.resolutions is written to the file and read
        // back.
        Settings.ScreenResolution = 99;
        menu.GameSaveManager.SaveGameSettingsToFile();

        menu.GameSaveManager.LoadProgressAndSettingsFromFile();
        EngineHost.RunFrame();

        // On load, the index falls back to the last resolution, and the screen width follows it.
        Assert.Equal(Screen.resolutions.Length - 1, Settings.ScreenResolution);
        Assert.Equal(Screen.resolutions.Last().width, Screen.width);
    }

    // ---- G20: controls settings ----

    [Fact]
    public void G20_ControlsChangeLookSettingsVibrationAndKeyboardMap()
    {
        MenuRun.StartToMainMenu();
        // The map list is taken from Rewired before the Controls submenu opens. The same object is
        // read after the layout change.
        var maps = ReInput.players.GetPlayer(0).controllers.maps;
        OpenSettings("Controls");
        var look = Player_Manager.Instance.Common.PlayerLookSettings;

        MenuRun.Control<Slider>("MouseSensitivityX").value = 0.5f;
        MenuRun.Control<Toggle>("InvertY").isOn = true;
        MenuRun.Control<Slider>("VibrationStrength").value = GameSettingsData.MAX_VIBRATION_STRENGTH / 4f;
        MenuRun.Control<Dropdown>("KeyboardLayout").value = 1;

        // The look settings, the settings data and the slider label all follow. Sensitivity 0.5
        // reads "0.50", and a quarter of the maximum vibration reads "0.25".
        Assert.Equal(0.5f, look.MouseXSensitivity);
        Assert.True(look.InvertY);
        Assert.False(look.InvertX);
        Assert.Equal(0.5f, Settings.LookSensitivity_Mouse_X);
        Assert.Equal("0.50", MenuRun.Control<Slider>("MouseSensitivityX").GetComponentInChildren<Text>().text);
        Assert.True(Settings.InvertY);
        Assert.Equal(GameSettingsData.MAX_VIBRATION_STRENGTH / 4f, Settings.VibrationStrength);
        Assert.Equal("0.25", MenuRun.Control<Slider>("VibrationStrength").GetComponentInChildren<Text>().text);
        Assert.Equal(1, Settings.KeyboardLayout);
        // Layout 1 enables only the second of the three keyboard maps, and the caption reads
        // AZERTY.
        Assert.Equal(new[] { false, true, false }, maps.GetMaps(ControllerType.Keyboard, 0).Select(m => m.enabled).ToArray());
        Assert.Equal("AZERTY", MenuRun.Control<Dropdown>("KeyboardLayout").captionText.text);
    }

    [Fact]
    public void G20_TheKeyboardLayoutPicksTheKeysThatWalk()
    {
        MenuRun.StartToMainMenu();
        OpenSettings("Controls");
        // Issue 24 item 35: in DVORAK the key that walks right (E) was bound to Interact as well.
        MenuRun.Control<Dropdown>("KeyboardLayout").value = 2; // DVORAK
        var input = Player_Manager.Instance.Common.PlayerInput;
        // Under DVORAK, E gives a pure rightward movement vector and no interact. Period gives
        // interact.
        Input.SetKey(KeyCode.E, true);
        EngineHost.RunFrame();
        Assert.Equal(new Vector2(1f, 0f), input.GetMovementVector());
        Assert.False(input.GetInteract());
        Input.SetKey(KeyCode.E, false);
        Input.SetKey(KeyCode.Period, true);
        EngineHost.RunFrame();
        Assert.True(input.GetInteract());
        Input.SetKey(KeyCode.Period, false);
        MenuRun.Control<Dropdown>("KeyboardLayout").value = 1; // AZERTY
        // Two menu-button presses leave the Controls submenu, after which PlayGame starts the
        // first level.
        MenuRun.PressMenuButton();
        MenuRun.PressMenuButton();
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        var player = Player_Manager.Instance.transform;
        float z = player.position.z;

        // Under AZERTY, W does not walk. Z stays the same to two decimal places.
        Input.SetKey(KeyCode.W, true);
        EngineHost.RunFrames(30);
        Input.SetKey(KeyCode.W, false);
        EngineHost.RunFrames(10);
        Assert.Equal(z, player.position.z, 2);

        // Z walks forward more than one unit in 30 frames.
        Input.SetKey(KeyCode.Z, true);
        EngineHost.RunFrames(30);
        Assert.True(player.position.z > z + 1f, "at " + player.position);
    }

    // ---- G21: language, subtitles, fonts ----

    [Fact]
    public void G21_FrenchInterfaceTranslatesTheMenuAndTheDyslexicFontSwapsIn()
    {
        var menu = MenuRun.StartToMainMenu();
        // The play label is found with inactive children included. It starts as PLAY, and the
        // settings label uses the menu font.
        var play = menu.GetComponentInChildren<LocalizedPlayContinueButtonText>(true).GetComponent<Text>();
        var settingsLabel = menu.GetComponentsInChildren<LocalizedMenuText>(true).First(t => t.Key == "menu_settings").GetComponent<Text>();
        Assert.Equal("PLAY", play.text);
        Assert.Equal("SETTINGS", settingsLabel.text);
        Assert.Equal("acherus_militant_1_light", settingsLabel.font.name);
        OpenSettings("Language");

        MenuRun.Control<Dropdown>("InterfaceLanguage").value = 3; // German has no interface text yet: English shows
        // The caption still names the language, even though its interface text falls back to
        // English.
        Assert.Equal("GERMAN", MenuRun.Control<Dropdown>("InterfaceLanguage").captionText.text);
        MenuRun.Control<Dropdown>("InterfaceLanguage").value = 1;
        MenuRun.Control<Toggle>("DyslexicFont").isOn = true;

        // Index 1 is French. The caption switches to FRANÇAIS, and the dropdown's item template
        // takes OpenDyslexic_Bold.
        Assert.Equal(1, Settings.InterfaceLanguage);
        Assert.Equal("FRANÇAIS", MenuRun.Control<Dropdown>("InterfaceLanguage").captionText.text);
        Assert.Equal("OpenDyslexic_Bold", MenuRun.Control<Dropdown>("InterfaceLanguage").itemText.font.name);
        Assert.True(Settings.UseDyslexicFont);

        // Saved progress past the start is set, so that the main menu's play label turns into
        // continue.
        menu.GameSaveManager.ProgressData.SetLevel(2, false);
        MenuRun.PressMenuButton();
        MenuRun.PressMenuButton(); // back to the main menu: its labels pick up the language and the font
        Assert.Equal(MenuManager.MenuType.MainMenu, menu.CurrentMenu);
        // On the main menu, labels show French and take the regular OpenDyslexic font.
        Assert.Equal("PARAMÈTRES", settingsLabel.text);
        Assert.Equal("CONTINUER", play.text);
        Assert.Equal("OpenDyslexic_Regular", settingsLabel.font.name);
    }

    [Fact]
    public void G21_LocalisedVoiceOverHidesSubtitlesAndUnknownKeysKeepTheirText()
    {
        var menu = MenuRun.StartToMainMenu();
        OpenSettings("Language");
        Assert.True(Settings.ShowSubtitles);

        // Voice-over index 1 turns subtitles off in the settings. It also hides the Subtitles row
        // and the SubtitleLanguage dropdown.
        MenuRun.Control<Dropdown>("VoiceOverLanguage").value = 1;

        Assert.Equal(1, Settings.VoiceOverLanguage);
        Assert.False(Settings.ShowSubtitles);
        Assert.False(MenuRun.Control<Dropdown>("InterfaceLanguage").transform.parent.Find("Subtitles").gameObject.activeSelf);
        Assert.False(menu.GetComponentsInChildren<Dropdown>(true).First(d => d.name == "SubtitleLanguage").gameObject.activeInHierarchy);

        Text label = null;
        EngineHost.Build(() =>
        {
            // A label whose key has no entry is added at build time. After the language change it
            // keeps its authored text.
            label = GameScenes.UIObject("Custom", menu.transform, typeof(Text)).GetComponent<Text>();
            label.text = "as authored";
            label.gameObject.AddComponent<LocalizedMenuText>().Key = "no_such_key";
        });
        MenuRun.Control<Dropdown>("InterfaceLanguage").value = 1;
        Assert.Equal("as authored", label.text);
    }

    [Fact]
    public void G21_MissingLanguageFileIsReportedAndTextsStay()
    {
        var menu = MenuRun.StartToMainMenu();
        var settingsLabel = menu.GetComponentsInChildren<LocalizedMenuText>(true).First(t => t.Key == "menu_settings").GetComponent<Text>();
        // With no language file, the change logs "Cannot find language file". The caption reads
        // FRENCH, and the main menu labels stay in English.
        menu.LocalizationManager.InterfaceLanguageTextFile = null;
        OpenSettings("Language");

        MenuRun.Control<Dropdown>("InterfaceLanguage").value = 1;

        Assert.Contains(EngineHost.Log, l => l.Contains("Cannot find language file"));
        Assert.Equal("FRENCH", MenuRun.Control<Dropdown>("InterfaceLanguage").captionText.text);
        MenuRun.PressMenuButton();
        MenuRun.PressMenuButton();
        Assert.Equal(MenuManager.MenuType.MainMenu, menu.CurrentMenu);
        Assert.Equal("SETTINGS", settingsLabel.text);
    }
}
