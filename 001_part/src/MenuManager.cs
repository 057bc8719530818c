/*
 * Runs the persistent pause and title menu. The CurrentMenu field records which panel is showing.
 * Each panel opener first closes all panels through CloseSubMenus, shows its own panel, may narrow
 * the scroll view, then sets CurrentMenu. Update turns the menu and back buttons into GoBack
 * calls, which choose the parent panel from CurrentMenu and then write progress and settings to
 * disk. ToggleMainMenu is the central switch: it sets HUD, cursor and time scale, picks
 * title-screen or in-game buttons, and raises OnPauseMenu. While a menu is open, Update also
 * remembers the last selected UI element and restores it if selection is lost.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;


public class MenuManager : MonoBehaviour {
    #region Variables

    public Canvas MainCanvas;
    public RectTransform MainScrollView;

    public delegate void PauseMenuDelegate(bool inPauseMenu);
    public delegate void MenuDelegate();
    public static event PauseMenuDelegate OnPauseMenu;
    public static event MenuDelegate OnPlayGameFromTitleScreen;
    public static event MenuDelegate OnTitleScreenActivated;
    public static event MenuDelegate OnDebugModeEnabled;

    public List<GameObject> OnScreenGUIToDisableInMenu;
    public EventSystem MyEventSystem;

    /// <summary>
    /// Values are widths passed to SetMenuWidth, which casts them to int and resizes MainScrollView
    /// horizontally. CloseSubMenus restores FullyOpen (298), puzzle selection uses Small (98),
    /// extras uses Medium (170) and the debug panel uses Closed (1).
    /// </summary>
    public enum MenuScaleSize {
        FullyOpen = 298,
        Medium = 170,
        Small = 98,
        Closed = 1,
    }

    /// <summary>
    /// GoBack reads this to pick the parent panel. Settings sub-panels lead to the settings top
    /// panel; settings, puzzle select and extras lead to the main menu; None opens the main menu.
    /// EndCredits has no case there.
    /// </summary>
    public enum MenuType {
        IntroScreen,
        MainMenu,
        SettingsTopMenu,
        SettingsSubMenu,
        PuzzleSelectTopMenu,
        ExtrasTopMenu,
        EndCredits,
        None
    }

    // Main Menu
    public GameObject MainMenu;
    public GameObject ResumeButton;
    public GameObject PlayGameButton;
    public GameObject RetryPuzzleButton;
    public GameObject QuitToTitleScreenButton;
    public GameObject ExitGameButton;
    public GameObject LevelSelectionButton;

    public GameObject SettingsMenu;
    public GameObject GraphicsMenu;
    public GameObject AudioMenu;
    public GameObject ControlsMenu;
    public GameObject LangueMenu;
    public GameObject ExtrasMenu;
    public GameObject DebugMenu;

    public GameObject CreditsButton;
    public GameObject AudioPlayerButton;

    // LEVEL SELECTION
    public GameObject PuzzleChooserPreview;
    public GameObject PuzzleSelectionMenu;
    public Image PuzzlePreviewScreenshot;

    public GameSaveManager GameSaveManager;
    public ScreenFade ScreenFade;
    public RawImage FadeImage;
    public AdaptiveResolutionManager AdaptiveResolutionManager;

    // SUBTITLES
    public GameObject SubtitleParent;
    public Image SubtitleBackground;
    public TextMeshProUGUI SubtitleText;


    #region References
    public VersionBuildGUI VersionBuildGUI;
    public UberLoggerAppWindow UberLogger;
    public GameObject SoundTest;

    public DebugReferenceManager DebugReferenceManager;
    public LocalizationManager LocalizationManager;

    public CheckpointIconIndicator CheckpointIndicator;
    public GameObject ControlsOverview;

    public GameObject DiscordLogo;
    public GameObject SteamLogo;
    #endregion

    // HIDDEN DEBUG MENU
    public KeyCode DebugKey1;
    public KeyCode DebugKey2;
    public KeyCode DebugKey3;
    public KeyCode DebugKey4;
    public KeyCode DebugKey5;

    /// <summary>
    /// None means no menu is up; Update only handles the back button and repairs focus when this is
    /// not None.
    /// </summary>
    public MenuType CurrentMenu = MenuType.None;
    public int PuzzleToLoad = 1;
    /// <summary>
    /// Cleared by SetPlayerRotation on every main-menu toggle, and only set true again 0.1 s after
    /// a close.
    /// </summary>
    public static bool PlayerRotationReady = true;
    #endregion

    #region Private Variables
    /// <summary>
    /// Last non-null selection seen while a menu was open, used by RegainUIFocusIfNull; it starts
    /// null, so a restore before anything was selected selects nothing.
    /// </summary>
    private GameObject _lastSelected;
    #endregion

    // Because we want access to pausedIndicator from anywhere in g ame code
    public static bool GameIsPaused { get { return Time.timeScale <= 0; } }
    /// <summary>
    /// True in either the start scene or the title scene, compared by active scene name;
    /// ToggleMainMenu and GoBack switch to title-screen behaviour on it.
    /// </summary>
    public static bool IN_TITLE_SCREEN { get { return (SceneManager.GetActiveScene().name == BuildManager.START_SCREEN || SceneManager.GetActiveScene().name == BuildManager.TITLE_SCREEN); } }

    #region Developer Commentary Vars
    public GameObject DeveloperCommentaryParent;
    public TextMeshProUGUI DeveloperCommentaryLogName;
    public TextMeshProUGUI DeveloperCommentaryDeveloperNames;
    #endregion

    // Use this for initialization so we can set variables before Start actually is executed
    private void Awake() {
        Initialize();
    }

    #region Startup

    private void Initialize() {
        MainCanvas.enabled = true;
        MainScrollView.gameObject.SetActive(false);

        DiscordLogo.gameObject.SetActive(true);
        SteamLogo.SetActive(true);

        GetComponent<Canvas>().enabled = true;

        // Keeps this object and its children across scene loads, so the same menu instance is used
        // after each level change.
        DontDestroyOnLoad(gameObject);
        StereoFix.MenuFix.Attach(gameObject, MainCanvas, FadeImage);
    }

    private void Start() {
        // Loads saved progress and settings once at startup, then closes every panel so the game
        // starts with CurrentMenu at None and time running.
        GameSaveManager.LoadProgressAndSettingsFromFile();

        ToggleMainMenu(false);
    }
    #endregion

    private void Update() {
        // Runs before the loading check, so it is told every frame whether a menu is open, even
        // while input is ignored.
        StereoFix.MenuFix.Tick(CurrentMenu != MenuType.None);
        // While the connection hall is loading, no menu input and no focus repair happen.
        if (Loading_ConnectionHallManager.CURRENTLY_PERFORMING_CONNECTION_HALL_LOADING) {
            return;
        }
        
        // Button Pressed
        if (Player_Manager.Instance.Common.PlayerInput.GetMenuButtonDown()) {
            GoBack();
        } else {
            // Back Pressed
            if (CurrentMenu != MenuType.None && Player_Manager.Instance.Common.PlayerInput.GetMenuBackButton()) {
                GoBack();
            }
        }

        // Make sure we can use the UISelectable at all times
        if (CurrentMenu != MenuType.None) {
            // Saving before restoring means the remembered element is the latest real selection,
            // and a null selection this frame is replaced with it.
            SaveLastSelectedUIFocus();
            RegainUIFocusIfNull();
        }
    }

    // NOTE yeah a bit of a hack, but it's so we can have only one MenuManager inside our scenes without causing problems.
    #region Single Instance
    private void CheckIfMultipleManagersInScene() {
        if (Player_Manager.Instance != null && Player_Manager.Instance.Common.MenuManager != null && this != Player_Manager.Instance.Common.MenuManager) {
            Debug.LogError("ERROR - cannot have multiple MenuManagers in scene, because it will mess with the save data!", this);
        }
    }
    #endregion

    #region Key handling
    /// <summary>
    /// Steps back one menu level from CurrentMenu, then writes progress and settings to disk
    /// whatever the branch. That includes IntroScreen and EndCredits, where nothing else changes.
    /// </summary>
    public void GoBack() {
        switch (CurrentMenu) {
            case (MenuType.MainMenu):
                // NOTE select stuff when going back from title screen is implemented
                if (!IN_TITLE_SCREEN) {
                    // On the title screen the main menu is the root and cannot be closed.
                    ToggleMainMenu(false);
                }
                break;
            case (MenuType.SettingsTopMenu):
                ToggleMainMenu(true);
                break;
            case (MenuType.SettingsSubMenu):
                // Debug, graphics, audio, controls and language panels all set SettingsSubMenu, so
                // each returns to the settings top panel.
                OpenSettingsMenu();
                break;
            case (MenuType.PuzzleSelectTopMenu):
            case (MenuType.ExtrasTopMenu):
                ToggleMainMenu(true);
                break;
            case (MenuType.None):
                // Reloads from file before opening, so the opened menu works on the values held on
                // disk.
                GameSaveManager.LoadProgressAndSettingsFromFile();
                ToggleMainMenu(true);
                break;
            case (MenuType.IntroScreen):
                break;
        }

        GameSaveManager.SaveGameProgressToFile();
        GameSaveManager.SaveGameSettingsToFile();
    }
    #endregion

    #region Activators
    /// <summary>
    /// Hides the menu and HUD but still shows the cursor; with IntroScreen set, GoBack only saves.
    /// </summary>
    public void ActivateIntroScreen() {
        MainMenu.SetActive(false);
        MainScrollView.gameObject.SetActive(false);

        ToggleMenuRelatedHUDs(false);

        SetCursor(true);
        CurrentMenu = MenuType.IntroScreen;
    }

    public void ActivateTitleScreen() {
        // ToggleMainMenu(true) sets MainMenu again itself; the event fires only after the panels
        // and buttons are in place.
        CurrentMenu = MenuType.MainMenu;

        SetCursor(true);
        ToggleMainMenu(true);

        if (OnTitleScreenActivated != null) {
            OnTitleScreenActivated();
        }
    }
    #endregion

    #region Toggle

    /// <summary>
    /// Central open/close switch used by GoBack, Start, PlayGame and ActivateEndCredits. On the
    /// title screen, whether open or closed, time runs, the cursor shows and HUD stays hidden. In
    /// game, opening pauses time, shows the cursor and hides HUD, and closing reverses all three.
    /// </summary>
    public void ToggleMainMenu(bool open) {
        // BACK TO NORMALITY
        if (IN_TITLE_SCREEN) {
            ToggleMenuRelatedHUDs(false);

            SetCursor(true);
            SetTimeScale(false);

            // Enabling/Disabling proper buttons
            ResumeButton.SetActive(false);
            RetryPuzzleButton.SetActive(false);
            PlayGameButton.SetActive(true);
            QuitToTitleScreenButton.SetActive(false);
            ExitGameButton.SetActive(true);

            CreditsButton.SetActive(true);
            AudioPlayerButton.SetActive(true);
            LevelSelectionButton.SetActive(true);
        } else {
            ToggleMenuRelatedHUDs(!open);

            SetCursor(open);
            SetTimeScale(open);

            // Enabling/Disabling proper buttons
            ResumeButton.SetActive(true);
            RetryPuzzleButton.SetActive(true);
            PlayGameButton.SetActive(false);
            QuitToTitleScreenButton.SetActive(true);
            ExitGameButton.SetActive(false);

            CreditsButton.SetActive(false);
            AudioPlayerButton.SetActive(false);
            LevelSelectionButton.SetActive(false);
        }

        // CloseSubMenus also hides MainMenu and resets the width to FullyOpen, so MainMenu must be
        // set after it.
        CloseSubMenus();

        MainMenu.SetActive(open);
        MainScrollView.gameObject.SetActive(open);

        // NOTE noticable time drop, thus no use of garbage collection at the time
        if (open) {
            StaticHelperClass.InvokeGarbageCollector();
        }

        // Closing sets None, which stops Update's back-button handling and focus repair.
        if (open) {
            CurrentMenu = MenuType.MainMenu;
        } else {
            CurrentMenu = MenuType.None;
        }

        // Subscribers such as PuzzleChooserItem receive the new open state after CurrentMenu has
        // been updated.
        if (OnPauseMenu != null) {
            OnPauseMenu(open);
        }
        StartCoroutine(SetPlayerRotation(open));
    }

    // NOTE this isn't an event anymore, because we want to be able to control this in switching scene menu, and not get affected by all the random events
    // Example; time to complete while in main menu being calculated - a bug ocurred. Think this is a better way, rather than trying to find a number of/which events caused it
    public void ToggleMenuRelatedHUDs(bool show) {
        // Trailer mode forces HUD hidden even when a caller asks to show it. Null list entries are
        // skipped, so destroyed HUD objects do not throw.
        if (BuildManager.TrailerMode) show = false;

        for (int i = 0; i < OnScreenGUIToDisableInMenu.Count; i++) {
            if (OnScreenGUIToDisableInMenu[i] != null) {
                OnScreenGUIToDisableInMenu[i].SetActive(show);
            }
        }
    }

    /// <summary>
    /// Deactivates every panel, including MainMenu, the puzzle preview, the controls overview and
    /// the sound test, then restores full width. Each panel opener calls this first so only its own
    /// panel is visible.
    /// </summary>
    private void CloseSubMenus() {
        MainMenu.SetActive(false);
        SettingsMenu.SetActive(false);
        GraphicsMenu.SetActive(false);
        AudioMenu.SetActive(false);
        ControlsMenu.SetActive(false);
        ControlsOverview.SetActive(false);
        LangueMenu.SetActive(false);
        ExtrasMenu.SetActive(false);
        DebugMenu.SetActive(false);
        PuzzleSelectionMenu.SetActive(false);
        PuzzleChooserPreview.SetActive(false);
        SoundTest.SetActive(false);
        SetMenuWidth(MenuScaleSize.FullyOpen);
    }

    private void SetMenuWidth(MenuScaleSize size) {
        // Sets the width relative to the current anchors; for example, Small gives a 98-unit wide
        // scroll view.
        MainScrollView.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (int)size);
    }
    #endregion

    #region Top-Level Menus
    public void OpenSettingsMenu() {
        CloseSubMenus();

        SettingsMenu.SetActive(true);

        CurrentMenu = MenuType.SettingsTopMenu;
    }

    public void OpenPuzzleSelectionMenu() {
        CloseSubMenus();

        PuzzleChooserPreview.SetActive(true);
        PuzzleSelectionMenu.SetActive(true);

        // Narrowed after CloseSubMenus, which would otherwise leave the width at FullyOpen.
        SetMenuWidth(MenuScaleSize.Small);

        CurrentMenu = MenuType.PuzzleSelectTopMenu;
    }
    #endregion

    public void ResetCurrentPuzzle() {
        GameplayChanger.ReloadCurrentLevel();
    }

    #region Second-Level Menus
    public void OpenGraphicsMenu() {
        // Holding all five debug keys when the graphics button is pressed turns debug mode on and
        // opens the debug panel instead. The event fires after the panel opens.
        if (DebugKey()) {
            DebugChanger.DEBUG_MODE = true;
            OpenDebugMenu();

            OnDebugModeEnabled?.Invoke();
            return;
        }

        CloseSubMenus();

        GraphicsMenu.SetActive(true);

        CurrentMenu = MenuType.SettingsSubMenu;
    }

    public void OpenEndCredits() {
        GameplayChanger.GoToEndCredits(false);
    }

    public void ActivateEndCredits() {
        // ToggleMainMenu sets CurrentMenu to None, so EndCredits must be assigned afterwards.
        ToggleMainMenu(false);

        CurrentMenu = MenuType.EndCredits;
    }

    /// <summary>
    /// True only while all five configured keys are held in the same frame, read through Unity's
    /// Input class rather than the player input wrapper.
    /// </summary>
    public bool DebugKey() {
        return Input.GetKey(DebugKey1) && Input.GetKey(DebugKey2) && Input.GetKey(DebugKey3) && Input.GetKey(DebugKey4) && Input.GetKey(DebugKey5);
    }

    public void OpenAudioManager() {
        CloseSubMenus();

        AudioMenu.SetActive(true);

        CurrentMenu = MenuType.SettingsSubMenu;
    }

    public void OpenControlsMenu() {
        CloseSubMenus();

        ControlsMenu.SetActive(true);
        ControlsOverview.SetActive(true);

        CurrentMenu = MenuType.SettingsSubMenu;
    }

    public void OpenLanguageMenu() {
        CloseSubMenus();

        LangueMenu.SetActive(true);

        CurrentMenu = MenuType.SettingsSubMenu;
    }

    public void OpenExtrasMenu() {
        CloseSubMenus();

        ExtrasMenu.SetActive(true);

        SetMenuWidth(MenuScaleSize.Medium);

        CurrentMenu = MenuType.ExtrasTopMenu;
    }

    public void OpenDebugMenu() {
        CloseSubMenus();

        DebugMenu.SetActive(true);

        SetMenuWidth(MenuScaleSize.Closed);

        // Counts as a settings sub-panel, so GoBack leads from debug to the settings top panel.
        CurrentMenu = MenuType.SettingsSubMenu;
    }
    #endregion

    #region Puzzle Selection
    /// <summary>
    /// Only records the chosen sprite and scene index; nothing loads here.
    /// </summary>
    public void PreviewPuzzle(Sprite s, int scene) {
        PuzzlePreviewScreenshot.sprite = s;
        PuzzleToLoad = scene;
    }
    #endregion


    // Hide or show cursor
    public static void SetCursor(bool showCursor) {
        // Showing unlocks and reveals the cursor; hiding locks it to the centre of the game view
        // and hides it.
        Cursor.lockState = showCursor ? CursorLockMode.None : CursorLockMode.Locked;
        Cursor.visible = showCursor;
    }

    // Coroutine to combat any weirdness that comes from opening and closing menus too quickly
    private static IEnumerator SetPlayerRotation(bool menuOpen) {
        // Set false at once on both open and close. WaitForSeconds counts scaled time, so after a
        // close, with time running, the flag returns to true 0.1 s later; after an open it stays
        // false.
        PlayerRotationReady = false;
        yield return new WaitForSeconds(0.1f);

        if (menuOpen == false) {
            PlayerRotationReady = true;
        }
    }

    public static void SetTimeScale(bool paused) {        
        // GameIsPaused reads this back as timeScale <= 0.
        Time.timeScale = paused ? 0 : 1;
    }

    public void RestoreGraphicsSettings() {
        // Resets only this settings group, writes settings to disk, then reloads progress and
        // settings from file so memory matches what was saved. The other three Restore methods
        // follow the same order.
        GameSaveManager.SettingsData.RestoreGraphicsSettings();

        GameSaveManager.SaveGameSettingsToFile();
        GameSaveManager.LoadProgressAndSettingsFromFile();
    }

    public void RestoreAudioSettings() {
        GameSaveManager.SettingsData.RestoreAudioSettings();

        GameSaveManager.SaveGameSettingsToFile();
        GameSaveManager.LoadProgressAndSettingsFromFile();
    }

    public void RestoreControlsSettings() {
        GameSaveManager.SettingsData.RestoreControlsSettings();

        GameSaveManager.SaveGameSettingsToFile();
        GameSaveManager.LoadProgressAndSettingsFromFile();
    }

    public void RestoreLanguageSettings() {
        GameSaveManager.SettingsData.RestoreLanguageSettings();

        GameSaveManager.SaveGameSettingsToFile();
        GameSaveManager.LoadProgressAndSettingsFromFile();
    }

    public void Reset() {
        GameplayChanger.ReloadCurrentLevel();
    }

    #region Scenes
    // NOTE Called from loading button in the menu | NOTE The levels always load in a left to right fashion, with the rest being greyed out and locked in
    public void PlayGame() {
        // The event fires before the menu closes and before the first scene is activated.
        if (OnPlayGameFromTitleScreen != null) {
            OnPlayGameFromTitleScreen();
        }

        ToggleMainMenu(false);

        // NOTE we HAVE to go from scene to scene for the audio settings etc to take affect, but we only want to turn off scene to scene loading after we have set things up
        // loading will be set to false in the SceneLoader if this is set to true
        FindObjectOfType<Loading_RootManager>().ActivateFirstScene();
    }

    public void QuitToTitleScreen() {
        GameplayChanger.GoToTitleScreen();
    }

    public void ExitGame() {
        GameplayChanger.ExitGame();
    }

    public void OnApplicationQuit() {
        GameplayChanger.DisposeShadowMapCacheSystemAndExitGame();
    }
    #endregion

    #region Data
    public void ClearAllSaveData() {
        GameplayChanger.ClearAllSaveData();
    }
    #endregion

    #region Subtitles
    public void ToggleSubtitles(bool enable) {
        if (SubtitleParent != null) {
            SubtitleParent.SetActive(enable);
        }
    }
    #endregion

    #region UI Focus
    private void RegainUIFocusIfNull() {
        // Runs after SaveLastSelectedUIFocus in Update; the sound flag is raised only around the
        // restoring call.
        if (MyEventSystem.currentSelectedGameObject == null) {
            UISoundEvent.SELECTING_VIA_LOST_FOCUS = true;
            MyEventSystem.SetSelectedGameObject(_lastSelected);
            UISoundEvent.SELECTING_VIA_LOST_FOCUS = false;
        }
    }

    /// <summary>
    /// Remembers what the UI selectable was.
    /// </summary>
    private void SaveLastSelectedUIFocus() {
        // Null selections are never stored, so the last real selection survives clicks that clear
        // focus.
        if (MyEventSystem.currentSelectedGameObject != _lastSelected &&
            MyEventSystem.currentSelectedGameObject != null) {
            _lastSelected = MyEventSystem.currentSelectedGameObject;
        }
    }
    #endregion
}
