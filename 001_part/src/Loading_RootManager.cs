using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using FullInspector;

/// <summary>
/// Awake fetches this loader with GetComponent and never checks it for null, so the loader must sit
/// on the same object.
/// </summary>
[RequireComponent(typeof(Loading_AsyncSceneLoader))]
public class Loading_RootManager : BaseBehavior
{
    #region Scriptable Object - Manage scenes
    public Loading_Sequence FullBuildSequence;
    public Loading_Sequence DemoBuildSequence;
    public Loading_Sequence DevTestSequence;
    public Loading_Sequence OptimizationTesting;
    public GameSaveManager.BuildType CurrentBuildType;

    [SerializeField, InspectorTooltip("DON'T MODIFY THIS MANUALLY!")]
    public List<string> ReadOnlyScenes_Full = new List<string>();

    [SerializeField, InspectorTooltip("DON'T MODIFY THIS MANUALLY!")]
    public List<string> ReadOnlyScenes_Demo = new List<string>();

    [SerializeField, InspectorTooltip("DON'T MODIFY THIS MANUALLY!")]
    public List<string> ReadOnlyScenes_DevTesting = new List<string>();
        
    [SerializeField, InspectorTooltip("DON'T MODIFY THIS MANUALLY!")]
    public List<string> ReadOnlyScenes_OptimizationTesting = new List<string>();

    /// <summary>
    /// Get current scene packet
    /// </summary>
    public List<string> CurrentReadOnlyScenes
    {
        get
        {
            // An unknown build type falls back to the full scene list.
            switch (CurrentBuildType)
            {
                case GameSaveManager.BuildType.Full:
                    {
                        return ReadOnlyScenes_Full;
                    }
                case GameSaveManager.BuildType.Demo:
                    {
                        return ReadOnlyScenes_Demo;
                    }
                case GameSaveManager.BuildType.DevTesting:
                    {
                        return ReadOnlyScenes_DevTesting;
                    }
                case GameSaveManager.BuildType.OptimizationTesting:
                    {
                        return ReadOnlyScenes_OptimizationTesting;
                    }
                default:
                    {
                        return ReadOnlyScenes_Full;
                    }
            }
        }
    }
    #endregion

    /// <summary>
    /// Index of current level, derived from saved information
    /// </summary>
    [ReadOnly]
    public int CurrentLevelIndex;

    /// <summary>
    /// Current index in async loading sequence
    /// </summary>
    [ReadOnly]
    public int NextLevelIndex = -1;

    /// <summary>
    /// Name of scene currently loaded in memory
    /// </summary>

    [ReadOnly]
    public string SceneCurrentlyInMemory = "";

    /// <summary>
    /// Async scene loader, also needed in case someone restarts from options menu
    /// </summary>
    public Loading_AsyncSceneLoader SceneLoader { get; private set; }
    /// <summary>
    /// Static, so the flag is shared by every instance.
    /// </summary>
    public static bool CurrentlyLoadingManualScene;

    public List<string> _scenesLoadedInMemory = new List<string>();
    public List<string> _scenesActivated = new List<string>();

    /// <summary>
    /// Check if currently trying to load the last scene in the packet
    /// </summary>
    public bool LastSceneInSequence
    {
        // True once NextLevelIndex has gone past the last entry. With 10 scenes this is true at
        // index 10.
        get { return NextLevelIndex > CurrentReadOnlyScenes.Count - 1; }
    }

    /// <summary>
    /// Get level puzzle name
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public string GetPuzzleName(int index)
    {
        // The index is not range-checked. Example: "Assets/A/Level_sprinkles.unity" becomes
        // "Level".
        return TrimLongSceneName(RemoveSprinklesFromSceneName(CurrentReadOnlyScenes[index].ToString()));
    }

    protected override void Awake()
    {
        base.Awake();

        SceneLoader = GetComponent<Loading_AsyncSceneLoader>();
        // Keeps this manager and its running coroutines alive through the single-mode LoadScene in
        // LoadSceneManuallyWhenReady.
        DontDestroyOnLoad(gameObject);

        SetBackgroundLoadingPriority();
    }

    #region Event Subscription

    public static event GameplayChanger.GameplayChangerEvent OnFadingCompleteInitiateManualLoad;

    void OnEnable()
    {
        Loading_AsyncSceneLoader.OnSceneHasBeenLoaded += SceneHasBeenLoadedInMemory;
        Loading_AsyncSceneLoader.OnSceneHasBeenActivated += SceneHasBeenActivated;
        SceneManager.sceneUnloaded += SceneUnloaded;

        // Unsubscribing in OnDisable is guarded by the same flag, so it must read the same value
        // at enable and disable.
        if (BuildManager.SaveToFileOnEveryCheckpoint)
        {
            SaveManager.OnSavingCheckpointSuccess += SavePlayerProgress;
        }
    }

    /// <summary>
    /// Save player progress
    /// </summary>
    public void SavePlayerProgress()
    {
        // Writes CurrentLevelIndex, so callers must set that index before saving.
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.SetLevel(CurrentLevelIndex, true);
    }

    void OnDisable()
    {
        Loading_AsyncSceneLoader.OnSceneHasBeenLoaded -= SceneHasBeenLoadedInMemory;
        Loading_AsyncSceneLoader.OnSceneHasBeenActivated -= SceneHasBeenActivated;
        SceneManager.sceneUnloaded -= SceneUnloaded;

        if (BuildManager.SaveToFileOnEveryCheckpoint)
        {
            SaveManager.OnSavingCheckpointSuccess -= SavePlayerProgress;
        }
    }
    #endregion

    /// <summary>
    /// Perform initial loading set up steps
    /// </summary>
    public void LoadingSetup()
    {
        // Inactivate player controller
        Player_Manager.Instance.SetState(typeof(Player_State_Useless));

        // Load save progress if there is any
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.LoadProgressAndSettingsFromFile();

        Player_Manager.Instance.Common.MenuManager.ToggleMainMenu(true);
    }

    #region Loading setup

    /// <summary>
    /// Set background loading priority to low
    /// </summary>
    private void SetBackgroundLoadingPriority()
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }

    /// <summary>
    /// Check if level is valide in SCENES array
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public bool LevelIsValid(int level)
    {
        // Only the upper bound is checked, so negative levels return true.
        return level <= CurrentReadOnlyScenes.Count - 1;
    }

    public bool LevelPartOfF2T(int level)
    {
        if (Application.isEditor)
        {
            //levels are always part of F2T in editor
            return true;
        }

        // Fallback used when no scene name contains the end marker. The loop keeps the last
        // matching index.
        int firstF2TLevelIndex = 14;

        //find out which level is the last Frames 2 Terms level
        for (int i = 0; i < CurrentReadOnlyScenes.Count; i++)
        {
            if (CurrentReadOnlyScenes[i].Contains(F2TManager.F2T_END_LEVEL))
            {
                firstF2TLevelIndex = i;
            }
        }

        // Levels up to and including that index need no purchase. Later levels need
        // SteamPurchaseConfirmed.
        if (level <= firstF2TLevelIndex)
        {
            return true;
        }

        if (F2TManager.SteamPurchaseConfirmed())
        {
            return true;
        }

        //if haven't purchased full game, return false
        return false;
    }

    #endregion

    #region Loading from saved file
    /// <summary>
    /// Load starting level from file, because game has been restarted
    /// </summary>
    private void LoadFirstSceneFromFile()
    {
        // Set one below the saved level because LoadNextScene increments before loading. A saved
        // level of 5 gives 4, and index 5 then loads.
        NextLevelIndex = Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.CurrentLevel - 1;

        if (NextLevelIndex > CurrentReadOnlyScenes.Count - 1)
        {
            // An out-of-range save restarts the sequence, so index 0 loads.
            NextLevelIndex = -1;
        }

        // Checks the index that LoadNextScene will actually load.
        if (!LevelPartOfF2T(NextLevelIndex + 1))
        {
            CustomDebug.Log("Trying to load level " + NextLevelIndex + ", but haven't purchased full game. Loading -1", DebugType.SceneLoading);

            NextLevelIndex = -1;
        }

        LoadNextScene();
    }
    #endregion

    #region Async Loading - Activate First Scene
    public void ActivateFirstScene()
    {
        LoadFirstSceneFromFile();
        // Subscribed after the load starts. The handler removes itself when it runs.
        Loading_AsyncSceneLoader.OnSceneHasBeenActivated += FirstSceneHasBeenLoadedFromTitleScreen;
        ActivateNextScene();
    }
    #endregion

    #region Async Loading - Next Scene

    /// <summary>
    /// Load next readonly scene into memory
    /// </summary>
    public void LoadNextScene()
    {
        // Returns without incrementing NextLevelIndex, so a rejected call does not skip a scene.
        if (SceneLoader.SceneLoaded90Percent)
        {
            Debug.LogWarning("Already in the process of loading one scene. Cannot load multiple at the same time!", this);
            return;
        }

        // Increments before the bounds check. Past the end, the index stays out of range and
        // LastSceneInSequence reads true.
        NextLevelIndex++;

        if (NextLevelIndex > CurrentReadOnlyScenes.Count - 1)
        {
            CustomDebug.Log("No more scenes to load in sequence", DebugType.SceneLoading);

            return;
        }

        SceneCurrentlyInMemory = CurrentReadOnlyScenes[NextLevelIndex];
        SceneLoader.LoadNextScene(SceneCurrentlyInMemory);
    }

    /// <summary>
    /// Get full unity scene address
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    public static string GetUnityScene(string sceneName)
    {
        // sceneName must be a bare name without folder or extension.
        return "Assets/Scenes/_LightMatter_Scenes/0_Misc/" + sceneName + ".unity";
    }
    #endregion

    #region Async loading Third and Final Class. Change level by index
    /// <summary>
    /// Starting sequence to load scene at a certain index by unloading everything else first, asynchronously
    /// </summary>
    /// <param name="index"></param>
    public void InitiateManualSceneLoading(int index)
    {
        CurrentlyLoadingManualScene = true;
        StartCoroutine(LoadSceneManuallyWhenReady(index));
    }

    public static bool CurrentlyFading()
    {
        // Returns false when the player or the fade is missing, so wait loops do not hang.
        if (Player_Manager.Instance == null || Player_Manager.Instance.Common.MenuManager.ScreenFade == null)
        {
            return false;
        }

        return Player_Manager.Instance.Common.MenuManager.ScreenFade.CurrentlyFading;
    }

    private static bool SceneIsValid(string sceneName)
    {
        return SceneManager.GetSceneByName(sceneName).IsValid();
    }

    /// <summary>
    /// Load scene manually, then find spawn location, then teleport player and fade in
    /// </summary>
    /// <param name="index"></param>
    private IEnumerator LoadSceneManuallyWhenReady(int index)
    {
        CurrentlyLoadingManualScene = true;
        Player_Manager.Instance.SetState(typeof(Player_State_Useless));

        StaticHelperClass.SetDontDestroyOnLoad(Player_Manager.Instance.Common.PlayerGameObject);

        float waitDelay = 2;

        //Wait for current asynchronous scene to have loaded 90%, so we can manually load from now
        while (SceneLoader.AsyncLoadOperation != null && SceneLoader.SceneLoaded90Percent == false)
        {
            // Polls only every 2 seconds, so loading can sit idle for up to 2 seconds after
            // reaching 90%.
            yield return new WaitForSeconds(waitDelay);
        }

        while (CurrentlyFading())
        {
            yield return null;
        }

        // fading finished
        NextLevelIndex = index;
        if (NextLevelIndex < 0)
            NextLevelIndex = 0;

        // currently loading level
        CurrentLevelIndex = NextLevelIndex;

        // Fires after fading ends and before any scene is unloaded.
        if (OnFadingCompleteInitiateManualLoad != null)
        {
            OnFadingCompleteInitiateManualLoad.Invoke();
        }

        yield return null;

        //Unload all other scenes
        AsyncOperation asyncUnload = null;

        for (int i = 0; i < _scenesActivated.Count; i++)
        {
            if (_scenesActivated[i] != null && SceneIsValid(_scenesActivated[i]))
            {
                CustomDebug.Log("Async unload of scene " + _scenesActivated[i], DebugType.SceneLoading);
                asyncUnload = SceneManager.UnloadSceneAsync(_scenesActivated[i]);
                yield return asyncUnload;
            }
        }

        for (int i = 0; i < _scenesLoadedInMemory.Count; i++)
        {
            if (_scenesLoadedInMemory[i] != null && SceneIsValid(_scenesLoadedInMemory[i]))
            {
                CustomDebug.Log("Async unload of scene " + _scenesLoadedInMemory[i], DebugType.SceneLoading);
                asyncUnload = SceneManager.UnloadSceneAsync(_scenesLoadedInMemory[i]);
                yield return asyncUnload;
            }
        }

        CustomDebug.Log("Async unload of scene " + SceneManager.GetActiveScene().name, DebugType.SceneLoading);
        // The active scene is unloaded last. If it is invalid, the yield below reuses the previous
        // operation or null.
        if (SceneManager.GetActiveScene().IsValid())
        {
            asyncUnload = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        }
        yield return asyncUnload;

        // Call garbage collector straight away
        StaticHelperClass.InvokeGarbageCollector();

        // Create temporary scene so menu or new scene doesn't flicker
        SceneManager.CreateScene("temp");

        // Wait a little bit longer
        yield return new WaitForSeconds(1f);

        // Cancelled only after every unload and the 1 second wait.
        SceneLoader.CancelAsyncOperation();


        string sceneToLoad;
        // The title screen and end credits indices map to named scenes. Any other index goes into
        // the current list with no bounds check.
        if (index == BuildManager.TITLE_SCREEN_INDEX)
        {
            sceneToLoad = BuildManager.TITLE_SCREEN;
        }
        else if (index == BuildManager.END_CREDITS_INDEX)
        {
            sceneToLoad = BuildManager.END_CREDITS;
        }
        else
        {
            sceneToLoad = CurrentReadOnlyScenes[index];
        }

        // Subscribed before LoadScene so the handler sees this load. The handler unsubscribes
        // itself.
        SceneManager.sceneLoaded += SceneHasBeenManuallyLoadedWithoutAsync;

        // Saves CurrentLevelIndex, which was set above, before player settings are reset and the
        // scene is replaced.
        SavePlayerProgress();
        Player_Manager.Instance.Common.ResetAllPlayerSettings(true, true);

        // Single mode replaces the temp scene. The player survives because it was marked
        // DontDestroyOnLoad earlier.
        SceneManager.LoadScene(sceneToLoad);
    }

    private void TeleportAndSnapPlayerToNewScene(string scene)
    {
        // Names are compared after trimming path and extension. Title screen and credits never
        // match, so they go straight to fade-in. NextLevelIndex must be a valid list index here.
        if (string.Equals(TrimLongSceneName(scene), TrimLongSceneName(CurrentReadOnlyScenes[NextLevelIndex])))
        {
            Loading_ConnectionHallAnchor respawnPoint = FindObjectOfType<Loading_ConnectionHallAnchor>();

            if (respawnPoint != null)
            {
                Vector3 position;
                Quaternion rotation;

                // A checkpoint pose takes priority over the anchor's own transform.
                if (respawnPoint.MyCheckpoint != null)
                {
                    position = respawnPoint.MyCheckpoint.PlayerPosition;
                    rotation = respawnPoint.MyCheckpoint.PlayerRotation;
                }
                else
                {
                    position = respawnPoint.transform.position;
                    rotation = respawnPoint.transform.rotation;
                }

                // Parent is set to connection hall orientation - need to reset in order to teleport to absolute position
                Player_Manager.Instance.Common.PlayerBodyTransform.parent = null;
                Player_Manager.Instance.Common.PlayerBodyTransform.position = position;
                Player_Manager.Instance.Common.SetCharacterLocalRotation(rotation);
                Player_Manager.Instance.Common.SetCameraLocalRotation(Quaternion.Euler(Vector3.zero));
                Player_Manager.Instance.SnapPlayerToGround();

                // Both handlers are removed only when an anchor was found.
                SceneManager.sceneLoaded -= SceneHasBeenManuallyLoadedWithoutAsync;
                Loading_AsyncSceneLoader.OnSceneHasBeenActivated -= FirstSceneHasBeenLoadedFromTitleScreen;
            }
            else
            {
                Debug.LogError("ERROR. Cannot find anchor point to manually snap player to!", this);
            }

            Player_Manager.Instance.Common.MenuManager.ToggleMainMenu(false);

            Killzone.FindLowestKillzoneYPosition();
        }

        // Fade-in, saving and the flag reset run whether or not the scene matched.
        Player_Manager.Instance.Common.PlayerFadeInManager.FadeIn(this);

        SavePlayerProgress();

        CurrentlyLoadingManualScene = false;
        CustomDebug.Log(string.Format("CurrentlyLoadingManualScene: {0}", CurrentlyLoadingManualScene), DebugType.SceneLoading, this.gameObject);

        // Allow lights to re-cache again
        CachedShadowMap.Runtime.ShadowMapCacheSystem.Instance.DoNotCacheLights(scene);
        CachedShadowMap.Runtime.ShadowMapCacheSystem.Instance.AllowingCachingAgain(scene);
    }

    #region Subscribed to scene loading events
    private void SceneHasBeenManuallyLoadedWithoutAsync(Scene scene, LoadSceneMode loadSceneMode)
    {
        // Removed first so later scene loads do not teleport the player again.
        SceneManager.sceneLoaded -= SceneHasBeenManuallyLoadedWithoutAsync;
        TeleportAndSnapPlayerToNewScene(scene.name);
    }

    private void FirstSceneHasBeenLoadedFromTitleScreen(string scene)
    {
        Loading_AsyncSceneLoader.OnSceneHasBeenActivated -= FirstSceneHasBeenLoadedFromTitleScreen;
        Player_Manager.Instance.Common.MenuManager.ToggleMainMenu(false);
        Player_Manager.Instance.Common.ResetAllPlayerSettings(true, true);
        TeleportAndSnapPlayerToNewScene(scene);
    }

    #endregion
    #endregion

    #region Async Activation sequence - after loading has consumed previous scene
    /// <summary>
    /// Task to wait until hierarchy to has finished loading, then activate
    /// </summary>
    public void ActivateNextScene()
    {
        StartCoroutine(ActivateNextSceneWhenReady());
    }

    /// <summary>
    /// Wait until the scene has loaded 90%, then activate it and save progress
    /// </summary>
    private IEnumerator ActivateNextSceneWhenReady()
    {
        float waitDelay = 2;

        while (SceneLoader.AsyncLoadOperation != null && SceneLoader.SceneLoaded90Percent == false)
        {
            yield return new WaitForSeconds(waitDelay);
        }
        SceneLoader.ActivateNextScene();

        // The level index is adopted and saved only after activation has been requested.
        CurrentLevelIndex = NextLevelIndex;
        SavePlayerProgress();
    }

    /// <summary>
    /// Subscribed to event such that manager knows which scenes have been added/removed from memory
    /// </summary>
    private void SceneHasBeenLoadedInMemory(string scene)
    {
        _scenesLoadedInMemory.Add(scene);
    }

    /// <summary>
    /// Subscribed to event such that manager knows which scenes have been added/removed from memory
    /// </summary>
    private void SceneHasBeenActivated(string scene)
    {
        _scenesActivated.Add(scene);
    }

    /// <summary>
    /// Subscribed to event such that manager knows which scenes have been added/removed from memory
    /// </summary>
    /// <param name="scene"></param>
    private void SceneUnloaded(Scene scene)
    {
        // Both lists must hold scene paths for these removals to match. Remove drops only the
        // first occurrence, so duplicates remain.
        if (_scenesLoadedInMemory.Contains(scene.path))
        {
            _scenesLoadedInMemory.Remove(scene.path);
        }

        if (_scenesActivated.Contains(scene.path))
        {
            _scenesActivated.Remove(scene.path);
        }
    }
    #endregion

    #region Scene name modification helper
    private static string RemoveSprinklesFromSceneName(string original)
    {
        // Only these two casings are stripped.
        string[] replace = new string[] { "_sprinkles", "_Sprinkles" };

        var result = original;

        foreach (var item in replace)
        {
            result = result.Replace(item, "");
        }

        return result;
    }

    /// <summary>
    /// Remove file path if there is one (slashes), then remove file ending if exist (after period)
    /// </summary>
    public static string TrimLongSceneName(string input)
    {
        string adjustedString = input;
        // Example: "Assets/Scenes/Level_01.unity" becomes "Level_01". A name with a dot but no
        // extension loses everything after its last dot.
        if (adjustedString.Contains("/"))
        {
            adjustedString = adjustedString.Substring(adjustedString.LastIndexOf('/') + 1);
        }

        if (adjustedString.Contains("."))
        {
            adjustedString = adjustedString.Substring(0, adjustedString.LastIndexOf('.'));
        }

        return adjustedString;
    }
    #endregion


    #region Clean up scene
    /// <summary>
    /// Use resource.findobjectoftype when Singleton Instance is null
    /// </summary>
    public static bool FoundPlayerInScene()
    {
        // FindObjectOfType only finds active objects.
        return FindObjectOfType<Player_Manager>() != null;
    }

    /// <summary>
    /// Remove all managers that should only exist in permanent scene
    /// </summary>
    public static void CleanUpScene()
    {
        //Player POV
        var player = FindObjectOfType<Player_Manager>();
        if (player != null)
        {
            // In the editor the object is destroyed immediately. In a build, Destroy waits until
            // the end of the frame, so GC.Collect below runs while the objects still exist.
            if (Application.isEditor)
            {
                DestroyImmediate(player.gameObject);
            }
            else
            {
                Destroy(player.gameObject);
            }

            Debug.Log(string.Format("Deleting Player_POV in scene {0}", SceneManager.GetActiveScene().path));
        }

        // Dialogue And Logs manager
        var logs = FindObjectOfType<AudioLogManager>();
        if (logs != null)
        {
            if (Application.isEditor)
            {
                DestroyImmediate(logs.gameObject);
            }
            else
            {
                Destroy(logs.gameObject);
            }

            Debug.Log(string.Format("Deleting AudioLogManager in scene {0}", SceneManager.GetActiveScene().path));
        }

        // Graph
        var graph = FindObjectOfType<Tayx.Graphy.GraphyManager>();
        if (graph != null)
        {
            if (Application.isEditor)
            {
                DestroyImmediate(graph.gameObject);
            }
            else
            {
                Destroy(graph.gameObject);
            }

            Debug.Log(string.Format("Deleting GraphyManager in scene {0}", SceneManager.GetActiveScene().path));
        }

        //Menu Manager
        var menuManager = FindObjectOfType<MenuManager>();
        if (menuManager != null)
        {
            if (Application.isEditor)
            {
                DestroyImmediate(menuManager.gameObject);
            }
            else
            {
                Destroy(menuManager.gameObject);
            }

            Debug.Log(string.Format("Deleting MenuManager in scene {0}", SceneManager.GetActiveScene().path));
        }

        // Call garbage collector again right away
        System.GC.Collect();
    }
    #endregion
}
