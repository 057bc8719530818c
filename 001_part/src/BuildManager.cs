using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// A static class with important variables.
/// </summary>
public static class BuildManager {

    #region STREAMING ASSET DIRECTORIES
    /// <summary>
    /// Built from Application.streamingAssetsPath on every read; nothing is cached.
    /// </summary>
    public static string STREAMING_ASSET_DATA_FOLDER {
        get {
            return Path.Combine(Application.streamingAssetsPath, "DataFolder");
        }
    }
    #endregion

    #region PERSISTENT DIRECTORIES
    public static string PERSISTENT_PLAYER_DATA_FOLDER
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "PlayerData");
        }
    }

    #endregion

    #region BUILD STATIC MEMBERS

    public static readonly float CURRENT_VERSION = 1.09f;
    public static readonly string BUILD_DATE_FILE_NAME = "BuildDate.txt";


    /// <summary>
    /// Tool to tell all scripts to ignore things like loading, fading etc. Used for trailers.
    /// </summary>
    public static bool TrailerMode { get; private set; }

    public delegate void TrailerModeDelegate(bool enable);
    public static event TrailerModeDelegate OnTrailerModeChanged;


    /// <summary>
    /// The flag is set before the event fires, so handlers reading TrailerMode see the new value.
    /// With no subscribers the event is null and is skipped.
    /// </summary>
    public static void ToggleTrailerMode(bool enable) {
        TrailerMode = enable;

        if (OnTrailerModeChanged != null)
            OnTrailerModeChanged(enable);
    }

    /// <summary> The subtitle sub-folder </summary>
    public static readonly string SUBTITLE_SUB_FOLDER = "Subtitles";

    /// <summary> The interface sub-folder </summary>
    public static readonly string INTERFACE_SUB_FOLDER = "Interface";

    /// <summary> if set to true, scene inportances and lighting settings will be applied to new scenes when pressing new scene, plus all the others new scenes </summary>
    public static bool SetDefaultLightingSettingsWhenCreatingAndSavingScenes = true;

    public static readonly string TESTLOGS_SUB_FOLDER = "TestLogs";
    public static readonly string SCREENSHOTS_FOLDER = "Screenshots";

    /// <summary>
    /// This will initiate a save on checkpoint and alike events
    /// </summary>
    public static bool SaveToFileOnEveryCheckpoint = true;

    #region PLAYER PREFERENCES

    //player preferences data, change this as you wish for your own build
    public static bool UseVoiceOverAudio = true;
    public static bool CreateMetaDataAboutBuild = true;
    public static bool CopySubtitleFilesToBuild = true;
    /// <summary>
    /// The ID These scenes. Can be either int or string.
    /// </summary>
    public static string START_SCREEN = "StartScreen";
    public static string TITLE_SCREEN = "PuzzleSequence_TitleScreen_Start";
    public static string END_CREDITS = "End_Credits";
    public static string SCENE_SELECTION = "SceneSelection";
    public static string SUBTITLE_JUKEBOX = "SubtitleJukeBox";


    public static ThreadPriority BACKGROUND_LOADING_PRIORITY = ThreadPriority.Low;

    /// <summary>
    /// Negative so they never clash with a real build index, which starts at 0.
    /// </summary>
    public static readonly int TITLE_SCREEN_INDEX = -1;
    public static readonly int END_CREDITS_INDEX = -2;
    #endregion
    #endregion

    #region BUILD METHODS

    /// <summary>
    /// Returns only the first line of the build date file, or an empty string when the file does
    /// not exist.
    /// </summary>
    public static string GetBuildDate() {
        string file = Path.Combine(BuildManager.STREAMING_ASSET_DATA_FOLDER, BuildManager.BUILD_DATE_FILE_NAME);

        if (File.Exists(file)) {
            using (var reader = new StreamReader(file)) {
                // ReadLine returns null for an empty file, so callers can get null as well as an
                // empty string.
                return reader.ReadLine();
            }
        } else {
            return "";
        }

    }
    #endregion
}
