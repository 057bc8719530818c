/*
 * Runs the game's start on the test host and checks what each step leaves behind. The constructor
 * deletes a temp data folder so that each test starts as a first run. LoadIntro passes that folder
 * to GameScenes.Setup and loads build index 0. StartToTitle then clicks PlayTheGame and runs the
 * frames the title scene needs. Menu buttons are clicked by name through MenuRun while EngineHost
 * steps frames, and the settings file under the data folder is shared by the tests that write,
 * reload and replace it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using FMODUnity;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The start as the host runs it: intro scene, Steam sign-in, title scene, menus, settings file, first level.
public class G1_G17_G22_StartTests : GameTest
{
    /// <summary>
    /// The folder under the system temp path is the same for every test, so each test depends on
    /// the constructor wiping it first.
    /// </summary>
    readonly string _data = Path.Combine(Path.GetTempPath(), "G1_G17_G22-data");
    /// <summary>
    /// The settings file that the first run writes with defaults, and that the G17 tests read back
    /// or overwrite beforehand.
    /// </summary>
    string SettingsFile => Path.Combine(_data, "Lightmatter_Data", "Lightmatter_Settings.set");
    static MenuManager Menu => Player_Manager.Instance.Common.MenuManager;

    public G1_G17_G22_StartTests()
    {
        // xUnit creates a new instance of the class for each test, so this delete runs before
        // every test, and the true argument removes the subfolders too.
        if (Directory.Exists(_data)) Directory.Delete(_data, true);   // every test is a first run
    }

    void LoadIntro()
    {
        // Setup gets the data folder before scene 0 loads, which is why the settings file appears
        // at SettingsFile; the ten frames give the intro its start.
        GameScenes.Setup(_data);
        SceneManager.LoadScene(0);
        EngineHost.RunFrames(10);
    }

    void StartToTitle()
    {
        LoadIntro();
        Click("PlayTheGame");
        // Five frames is what these tests allow for sign-in and for the title scene to load after
        // the click.
        EngineHost.RunFrames(5);
    }

    static void Click(string name) => MenuRun.Click(name);

    [Fact]
    public void G1_IntroSignsInToSteamAndOpensTheTitleMenu()
    {
        LoadIntro();
        Assert.Equal(BuildManager.START_SCREEN, SceneManager.GetActiveScene().name);
        Assert.IsType<Player_State_Useless>(Player_Manager.Instance.CurrentState);
        Assert.True(File.Exists(SettingsFile));          // first run: defaults written

        Click("PlayTheGame");
        EngineHost.RunFrames(5);

        Assert.True(SteamClient.IsValid);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(BuildManager.TITLE_SCREEN, SceneManager.GetActiveScene().name);
        Assert.IsType<Player_State_Useless>(Player_Manager.Instance.CurrentState);
        Assert.Equal(MenuManager.MenuType.MainMenu, Menu.CurrentMenu);
        Assert.True(Menu.MainMenu.activeInHierarchy);
        Assert.True(Menu.PlayGameButton.activeInHierarchy);
        Assert.False(Menu.ResumeButton.activeInHierarchy);
    }

    [Fact]
    public void G1_FailedSteamSignInQuitsWithoutTheTitle()
    {
        LoadIntro();
        // This is set after the intro has loaded and before the click, so the failure hits the
        // sign-in that the click begins.
        SteamClient.InitFails = true;

        Click("PlayTheGame");
        EngineHost.RunFrames(5);

        // The quit is only requested through the host, so the start screen stays active, which
        // shows the title scene never loaded.
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(BuildManager.START_SCREEN, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void G17_SettingsChangedInTheMenuSurviveRestart()
    {
        StartToTitle();
        Click("Settings");
        Click("Audio");
        // The slider is found by name among every loaded Slider, and Single throws unless exactly
        // one of them matches.
        UnityEngine.Object.FindObjectsOfType<Slider>().Single(s => s.name == "MasterVolume").value = 0.25f;
        MenuRun.PressMenuButton(); // back to the settings menu: saves

        // Only the constructor deletes the data folder, so the second StartToTitle reads back the
        // file that was saved above.
        Clear();
        StartToTitle();

        Assert.Equal(0.25f, Menu.GameSaveManager.SettingsData.MasterVolume);
        // The saved volume must also reach the FMOD master bus, not just the loaded settings data.
        RuntimeManager.GetBus(GameSettingsData.MASTER_BUS).getVolume(out float volume);
        Assert.Equal(0.25f, volume);
        Click("Settings");
        Click("Audio");
        Assert.Equal(0.25f, UnityEngine.Object.FindObjectsOfType<Slider>().Single(s => s.name == "MasterVolume").value);
    }

    [Fact]
    public void G17_UnreadableSettingsFileIsReplacedByDefaults()
    {
        // The constructor has just removed the folder, and File.WriteAllText throws if the
        // directory is missing.
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
        File.WriteAllText(SettingsFile, "not a settings file");
        // Writes a progress file whose payload is a serialized NotGameData instead of progress
        // data.
        using (var progress = File.Create(Path.Combine(_data, "Lightmatter_Data", "Lightmatter_Progress.dat")))
            new BinaryFormatter().Serialize(progress, new NotGameData());

        StartToTitle();

        // The defaults give a master volume of 1, so this shows that the garbage text was replaced
        // by the defaults rather than read.
        Assert.Equal(1f, Menu.GameSaveManager.SettingsData.MasterVolume);
        Assert.NotEqual("not a settings file", File.ReadAllText(SettingsFile));
        // Issue 24 item 34: the formatter made whatever type a data file named, here a progress file holding another one.
        Assert.Equal(0, NotGameData.Made);
        // With the progress file rejected, progress starts again from level 0.
        Assert.Equal(0, Menu.GameSaveManager.ProgressData.HighestUnlockedLevel);
    }

    [Serializable]
    class NotGameData
    {
        /// <summary>
        /// The counter is static, so it counts every deserialization during the run, and the test
        /// expects it to stay at 0.
        /// </summary>
        public static int Made;
        /// <summary>
        /// BinaryFormatter calls OnDeserialized methods once it has built an instance, so any read
        /// of the progress file as this type raises Made.
        /// </summary>
        [OnDeserialized] void Count(StreamingContext context) => Made++;
    }

    [Fact]
    public void G22_MenuButtonPausesAndResumesInALevel()
    {
        StartToTitle();
        Click("PlayGame");
        // 150 frames let the first level load in the background after Play.
        EngineHost.RunFrames(150);
        Assert.Equal(GameScenes.Levels[0], SceneManager.GetActiveScene().name);
        Assert.IsType<Player_State_Standard>(Player_Manager.Instance.CurrentState);

        // Inside a level the menu button opens the main menu as a pause: time stops, the cursor
        // shows and Resume appears.
        MenuRun.PressMenuButton();
        Assert.Equal(MenuManager.MenuType.MainMenu, Menu.CurrentMenu);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Cursor.visible);
        Assert.True(Menu.ResumeButton.activeInHierarchy);

        // A second press closes the menu and locks the cursor again for play.
        MenuRun.PressMenuButton();
        Assert.Equal(MenuManager.MenuType.None, Menu.CurrentMenu);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void G22_MenuButtonStepsBackThroughSubmenusAndKeepsTheTitleMenuOpen()
    {
        StartToTitle();
        Click("Settings");
        Click("Graphics");
        Assert.Equal(MenuManager.MenuType.SettingsSubMenu, Menu.CurrentMenu);

        MenuRun.PressMenuButton();
        Assert.Equal(MenuManager.MenuType.SettingsTopMenu, Menu.CurrentMenu);
        Assert.True(Menu.SettingsMenu.activeInHierarchy);
        Assert.False(Menu.GraphicsMenu.activeInHierarchy);
        // This press leaves the settings top menu for the main menu, and the next press shows that
        // it stays there.
        MenuRun.PressMenuButton();
        MenuRun.PressMenuButton(); // in the title scene the main menu stays open

        Assert.Equal(MenuManager.MenuType.MainMenu, Menu.CurrentMenu);
        Assert.True(Menu.MainMenu.activeInHierarchy);
        // The time scale is still 1 because the title scene is never paused.
        Assert.Equal(1f, Time.timeScale);
    }
}
