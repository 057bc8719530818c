/*
 * Static entry points that change game-wide state: unlocking or clearing saved progress, loading
 * levels through the scene root manager, quitting, and toggling trailer mode or shadow sinking.
 * Most methods return a string with the resulting value so a caller can display it. Static events
 * fire around these actions so other code can react, and DisableLoadingFadeout carries a one-off
 * choice from GoToEndCredits into the next load.
 */
using CachedShadowMap.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes to various attributes of the overall game.
/// </summary>
public class GameplayChanger : BaseSettingsChanger
{
    public delegate void GameplayChangerEvent();
    public static event GameplayChangerEvent OnLoadingSceneManuallyFromList;
    public static event GameplayChangerEvent OnLoadingTitleScreen;
    public static event GameplayChangerEvent OnUnlockingAllSaveData;
    public static event GameplayChangerEvent OnClearingAllSaveData;
    /// <summary>
    /// Set only by GoToEndCredits(true) and cleared once a load has been started through the root
    /// manager, so it affects a single load; if no root manager exists it stays set.
    /// </summary>
    public static bool DisableLoadingFadeout { get; private set; }
    /// <summary>
    /// Set by both ExitGame and DisposeShadowMapCacheSystemAndExitGame; nothing here resets it.
    /// </summary>
    public static bool GAME_CURRENTLY_QUITTING;

    protected override void CreateSettingsUI()
    {

    }

    protected override void LoadSettingsFromFile()
    {

    }

    // Note: Many of these are debug settings, but I put them here since they make a fair amount of changes
    #region Static

    public static string UnlockAllLevels()
    {
        CustomDebug.Log("Unlocking all levels", DebugType.SettingMenus);
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.UnlockAllLevels(true);
        // Raised after the unlock so handlers read the already-unlocked progress data.
        OnUnlockingAllSaveData?.Invoke();

        // Reports the highest unlocked level after the change.
        return Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.HighestUnlockedLevel.ToString();
    }

    public static string UnlockAllMusicAndVoiceOvers()
    {
        CustomDebug.Log("Unlocking all music and voice overs", DebugType.SettingMenus);
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.UnlockAllMusicAndVoiceOvers();

        return "Unlocked";
    }

    public static string ClearAllSaveData()
    {
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.ClearAll(true);
        // Raised after clearing, so handlers see the emptied progress data.
        OnClearingAllSaveData?.Invoke();

        return Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.HighestUnlockedLevel.ToString();
    }

    public static void GoToTitleScreen()
    {
        OnLoadingTitleScreen?.Invoke();
        CustomDebug.Log("Loading title screen", DebugType.SceneLoading);
        LoadSpecificLevelViaRootManager(BuildManager.TITLE_SCREEN_INDEX);
    }

    public static void GoToEndCredits(bool disableFadeOut = false)
    {
        if (disableFadeOut) DisableLoadingFadeout = true;
        // The end credits raise the title-screen event too, so the same subscribers run for both
        // destinations.
        OnLoadingTitleScreen?.Invoke();
        CustomDebug.Log("Loading end credits", DebugType.SceneLoading);
        LoadSpecificLevelViaRootManager(BuildManager.END_CREDITS_INDEX);
    }

    public static void ReloadCurrentLevel()
    {
        LoadSpecificLevelViaRootManager(FindObjectOfType<Loading_RootManager>().CurrentLevelIndex);
    }

    public static void LoadSpecificLevelViaRootManager(int index)
    {
        // If player is attached to objects, detach them
        PortableObject.DetachAllPortables();

        Loading_RootManager root = FindObjectOfType<Loading_RootManager>();

        // Without a root manager only the end credits and title screen can be reached, by loading
        // their scenes by name; any other index is dropped with no log.
        if (root == null)
        {
            if (index == BuildManager.END_CREDITS_INDEX)
            {
                CustomDebug.Log($"ERROR. No root manager found. Can't load scene {index}. Loading {BuildManager.END_CREDITS} manually.", DebugType.SceneLoading);
                SceneManager.LoadScene(BuildManager.END_CREDITS);
            } else if (index == BuildManager.TITLE_SCREEN_INDEX)
            {
                CustomDebug.Log($"ERROR. No root manager found. Can't load scene {index}. Loading {BuildManager.TITLE_SCREEN} manually.", DebugType.SceneLoading);
                SceneManager.LoadScene(BuildManager.TITLE_SCREEN);
            }

            return;
        }

        // The menu is closed and listeners notified before the root manager begins loading.
        Player_Manager.Instance.Common.MenuManager.ToggleMainMenu(false);

        if (OnLoadingSceneManuallyFromList != null) OnLoadingSceneManuallyFromList();

        root.InitiateManualSceneLoading(index);
        // Cleared right after starting the load so a later load fades out normally again.
        DisableLoadingFadeout = false;
    }

    public static void ExitGame()
    {
        CustomDebug.Log("ExitGame", DebugType.SettingMenus);
        GAME_CURRENTLY_QUITTING = true;

        // Settings and progress are written before the shadow map cache is disposed and the
        // application quits.
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameSettingsToFile();
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();

        DisposeShadowMapCacheSystemAndExitGame();

        Application.Quit();
    }

    public static void DisposeShadowMapCacheSystemAndExitGame()
    {
        // Also set here so a caller that only disposes the cache still marks the game as quitting.
        GAME_CURRENTLY_QUITTING = true;

        ShadowMapCacheSystem.Dispose();
    }

    public static string TrailerMode()
    {
        // Flips trailer mode; the screenshot component, if present, is enabled whether trailer
        // mode turns on or off.
        BuildManager.ToggleTrailerMode(!BuildManager.TrailerMode);

        ScreenshotCapture shotCapture = FindObjectOfType<ScreenshotCapture>();
        if (shotCapture != null) shotCapture.enabled = true;
        return BuildManager.TrailerMode.ToString();
    }

    public static string DisableShadowSinking()
    {
        ShadowFinder.SHADOW_SINKING_DISABLED = !ShadowFinder.SHADOW_SINKING_DISABLED;
        return ShadowFinder.SHADOW_SINKING_DISABLED.ToString();
    }

    #endregion
}
