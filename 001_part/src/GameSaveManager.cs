/*
 * Owns the live progress and settings objects and moves them between memory and two binary files
 * in a folder under Unity's persistent data path. Loading replaces each object with the file's
 * contents; if that yields null, a fresh default is built and saved at once. Each save raises its
 * static event after the write. While enabled, the component also saves progress whenever the
 * gameplay changer loads a scene manually from its list.
 */
using System.IO;
using UnityEngine;

public class GameSaveManager : MonoBehaviour
{
    private static readonly string ProgressDataFileName = "Lightmatter_Progress.dat";
    private static readonly string SettingsDataFileName = "Lightmatter_Settings.set";

    private static string FolderName = "Lightmatter_Data";
    public static string FolderPath => Path.Combine(Application.persistentDataPath, FolderName);

    [HideInInspector]
    public GameProgressData ProgressData = new GameProgressData();

    [HideInInspector]
    public GameSettingsData SettingsData = new GameSettingsData();

    public enum BuildType
    {
        Full,
        Demo,
        DevTesting,
        OptimizationTesting
    }

    public delegate void GameDataDelegate();

    public static event GameDataDelegate OnSavingGameProgress;
    public static event GameDataDelegate OnSavingGameSettings;
    public static event GameDataDelegate OnLoadingGameSettings;

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed manager
        // off the static event, which would otherwise still hold a reference to it.
        GameplayChanger.OnLoadingSceneManuallyFromList += SaveGameProgressToFile;
    }

    private void OnDisable()
    {
        GameplayChanger.OnLoadingSceneManuallyFromList -= SaveGameProgressToFile;
    }

    public void LoadProgressAndSettingsFromFile()
    {
        LoadGameProgressFromFile();
        LoadGameSettingsFromFile();
    }

    public void SaveGameProgressToFile()
    {
        FileSavingManager.SaveBinaryToFile(ProgressData, FolderPath, ProgressDataFileName);
        OnSavingGameProgress?.Invoke();
    }

    public void SaveGameSettingsToFile()
    {
        FileSavingManager.SaveBinaryToFile(SettingsData, FolderPath, SettingsDataFileName);
        OnSavingGameSettings?.Invoke();

        // PlayerPrefs are flushed as well, after the settings file is written and listeners have
        // run.
        PlayerPrefs.Save();
    }

    private void LoadGameProgressFromFile()
    {
        ProgressData = FileSavingManager.LoadBinaryFromFile<GameProgressData>(FolderPath, ProgressDataFileName);

        if (ProgressData == null)
        {
            CustomDebug.Log("Invalid ProgressData. Using default.", DebugType.GameSaving);
            ProgressData = new GameProgressData();
            SaveGameProgressToFile();
        }
    }

    private void LoadGameSettingsFromFile()
    {
        SettingsData = FileSavingManager.LoadBinaryFromFile<GameSettingsData>(FolderPath, SettingsDataFileName);

        if (SettingsData == null)
        {
            CustomDebug.Log("Invalid SettingsData. Using default.", DebugType.GameSaving);
            SettingsData = new GameSettingsData();
            SettingsData.RestoreAllSettings();
            GraphicsChanger.SetToDisplayResolution();
            // Only a newly created default set waits for Steam. Once Steam reports it is
            // initialized, the language is taken from it and the handler removes itself.
            SteamManager.OnSteamHasBeenInitialized += SetToSteamLanguage;
            SaveGameSettingsToFile();//we need to save them right after they have initialized to the steam language
        }

        // This is raised on every load, including the default path, so listeners apply whichever
        // settings are now current.
        OnLoadingGameSettings?.Invoke();
    }

    private void SetToSteamLanguage()
    {
        if (SettingsData == null)
        {
            return;
        }

        int steamLanguage = SteamManager.GetSteamLanguage();

        // A result of -1 skips the language change and the extra save, but the handler still
        // unsubscribes below.
        if (steamLanguage != -1)
        {
            SettingsData.SetInitialLanguage(steamLanguage, steamLanguage);
            CustomDebug.Log("Setting default language based on Steam settings", DebugType.SettingMenus);
            SaveGameSettingsToFile();
            OnLoadingGameSettings?.Invoke();
        }

        SteamManager.OnSteamHasBeenInitialized -= SetToSteamLanguage;
    }
}
