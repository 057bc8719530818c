using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Various in-game tweaks that should only be available if DEBUG_MODE is true.
/// </summary>
public class DebugChanger : MonoBehaviour
{
    public Text DebugText;

    public static bool DEBUG_MODE = false;
    public static bool CanEnableNoClip = false;

    static GameObject _trailerPointer;

    private List<IDebugObservable> _debugObservables;
    private bool _lineRendersEnabled;

    // Start is called before the first frame update
    void Start()
    {
        
        #if UNITY_EDITOR
            EditorDebugSetup();
        #endif

    }

    void EditorDebugSetup()
    {
        GameplayChanger.UnlockAllLevels();
        DEBUG_MODE = true;
        CanEnableNoClip = true;
        ToggleCheckpointIndicator();
    }

    private void OnGUI()
    {
        if (BuildManager.TrailerMode) return;

        if (SpeedRunningManager.SPEEDRUN_ENABLE && Player_Manager.Instance.CurrentState is Player_State_NoClip)
        {
            ShowNoClipInstructions();
            return;
        }

        if (Player_Behavior_NoClip.ShowNoClipInstructions) ShowNoClipInstructions();
    }

    void ShowNoClipInstructions()
    {
        GUILayout.BeginArea(new Rect(Vector2.one, new Vector2(Screen.width, Screen.height)));
        GUILayout.Label("NO-CLIP MODE");
        GUILayout.Label("Fly faster - [SHIFT]");
        GUILayout.Label("Move - [WASD] + [EQ]");
        GUILayout.Label("Rotate (dutch angle) - [Z] + [C]");
        GUILayout.Label($"Change move speed - [mouse scroll wheel]: {Player_Behavior_NoClip.CurrentMoveSpeed}");
        GUILayout.Label($"Change move speed - [CTRL] + [mouse scroll wheel]: {Player_Behavior_NoClip.CurrentRotationSpeed}");
        GUILayout.Label("Reset move speed: [middle mouse button]");
        GUILayout.Label("Reset rotation speed: [CTRL] + [middle mouse button]");
        GUILayout.EndArea();
    }

    public void FindAllDebugs()
    {
        _debugObservables = new List<IDebugObservable>();

        IDebugObservable[] genericDebugs = new List<IDebugObservable>(StaticHelperClass.FindAllInterfacesOfType<IDebugObservable>()).ToArray();

        foreach (IDebugObservable obs in genericDebugs)
        {
            _debugObservables.Add(obs);
        }

        UpdateTexts();
    }

    private void UpdateTexts()
    {
        if (_debugObservables == null) return;

        string allDebugText = "";

        for (int i = 0; i < _debugObservables.Count; i++)
        {
            IDebugObservable curObs = _debugObservables[i];
            if (curObs.ToDebugString() != "")
            {
                allDebugText += ($"{curObs.ToDebugString()}\n------\n");
            }
        }

        DebugText.text = allDebugText;
    }

    public void UpdateDebugObjects()
    {
        FindAllDebugs();
    }

    public void ToggleLineRenders()
    {
        FindAllDebugs();
        _lineRendersEnabled = !_lineRendersEnabled;
        ToggleLineRenderer(_lineRendersEnabled);
    }

    private void ToggleLineRenderer(bool active)
    {
        for (int i = 0; i < _debugObservables.Count; i++)
        {
            PortableObject existing = _debugObservables[i] as PortableObject;
            if (existing != null)
            {
                LineRenderer lineRend = existing.gameObject.GetComponent<LineRenderer>();
                if (lineRend == null) lineRend = existing.gameObject.AddComponent<LineRenderer>();

                Vector3 curPos = existing.transform.position;
                Vector3 parentPos = existing.transform.parent != null ? existing.transform.parent.position : curPos;

                lineRend.positionCount = 3;
                lineRend.SetPositions(new Vector3[]{parentPos, curPos, Player_Manager.Instance.Common.PlayerBodyTransform.position});
                lineRend.startWidth = 0.1f;
                lineRend.endWidth = 0.1f;
                lineRend.enabled = active;
            }
        }
    }

    public static string ToggleTrailerPointer()
    {
        if (_trailerPointer == null)
        {
            GameObject pointerSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            pointerSphere.AddComponent<TrailerPointer>();

            _trailerPointer = pointerSphere;

            pointerSphere.transform.SetPositionAndRotation(Player_Manager.Instance.Common.PlayerBodyTransform.position + Player_Manager.Instance.Common.PlayerBodyTransform.forward * 2, Quaternion.identity);
            return _trailerPointer.activeSelf.ToString();
        }

        _trailerPointer.SetActive(!_trailerPointer.activeSelf);
        return _trailerPointer.activeSelf.ToString();
    }

    public static string DebugCameraShaker()
    {
        DebugCameraShaker camShaker = FindObjectOfType<DebugCameraShaker>();
        if (camShaker != null)
        {
            return camShaker.ToggleShake();
        }
        return "";
    }

    public static string RemoteTrigger()
    {
        RemoteTriggerActivator activator = FindObjectOfType<RemoteTriggerActivator>();

        if (activator != null) {
            activator.enabled = !activator.enabled;

            if (activator.enabled) activator.FindAllTriggers();

            return activator.enabled.ToString();
        }
        return "";
    }

    public static string NoClipInstructions()
    {
        Player_Behavior_NoClip.ShowNoClipInstructions = !Player_Behavior_NoClip.ShowNoClipInstructions;
        return Player_Behavior_NoClip.ShowNoClipInstructions.ToString();
    }

    public static string ResetCamera()
    {
        Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles = Vector3.zero;
        return Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles.ToString();
    }

    public static string Add90DegreesRotation()
    {
        Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles = new Vector3(Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles.x,
                                                                                    Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles.y + 90,
                                                                                    Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles.z);
        return Player_Manager.Instance.Common.PlayerBodyTransform.transform.eulerAngles.ToString();
    }

    public static string SetNewEdgeColors()
    {
        if (!BuildManager.TrailerMode) GameplayChanger.TrailerMode();

        ScreenshotCapture shotCapture = FindObjectOfType<ScreenshotCapture>();
        if (shotCapture == null) return "NA";

        return shotCapture.SetNewEdgeColors();
    }

    public static string SetDefaultEdgeColors()
    {
        if (!BuildManager.TrailerMode) GameplayChanger.TrailerMode();

        ScreenshotCapture shotCapture = FindObjectOfType<ScreenshotCapture>();
        if (shotCapture == null) return "NA";

        return shotCapture.SetDefaultEdgeColors();
    }

    public static string ExtraHighShadowResDefault()
    {
        ScreenshotCapture shotCapture = FindObjectOfType<ScreenshotCapture>();
        if (shotCapture == null) return "NA";

        shotCapture.enabled = true;
        return shotCapture.SetExtraHighShadowResolution(0);
    }

    public static string ExtraHighShadowRes4K()
    {
        ScreenshotCapture shotCapture = FindObjectOfType<ScreenshotCapture>();
        if (shotCapture == null) return "NA";

        shotCapture.enabled = true;
        return shotCapture.SetExtraHighShadowResolution(1);
    }

    public static string ExtraHighShadowRes8K()
    {
        ScreenshotCapture shotCapture = FindObjectOfType<ScreenshotCapture>();
        if (shotCapture == null) return "NA";

        shotCapture.enabled = true;
        return shotCapture.SetExtraHighShadowResolution(2);
    }

    public static string ShowPuzzleName()
    {
        VersionBuildGUI.SHOW_PUZZLE_NAME = !VersionBuildGUI.SHOW_PUZZLE_NAME;
        return VersionBuildGUI.SHOW_PUZZLE_NAME.ToString();
    }

    public static string EnableQuickCheckpointInterval()
    {
        SaveManager.CHECKPOINT_TIME_INTERVAL = 0.1f;
        return SaveManager.CHECKPOINT_TIME_INTERVAL.ToString();
    }

    public static string ToggleCheckpointIndicator()
    {
        Behaviour indicator = Player_Manager.Instance.Common.MenuManager.CheckpointIndicator;
        indicator.enabled = !indicator.enabled;

        if (indicator.enabled) SaveCondition_Base.LogCheckpointing = true;
        return indicator.enabled.ToString();
    }

    public void OpenDiscordPage()
    {
        Application.OpenURL("https://chat.example/invite");
    }

    public void OpenSteamPage()
    {
        Application.OpenURL("https://store.example/app/game/");
    }

    public static string ToggleDebugLog()
    {
        Player_Manager.Instance.Common.MenuManager.UberLogger.LoggingWindowIsActive =! Player_Manager.Instance.Common.MenuManager.UberLogger.LoggingWindowIsActive;
        return Player_Manager.Instance.Common.MenuManager.UberLogger.LoggingWindowIsActive.ToString();
    }

    public static string TriggerAchievement()
    {
        Player_Manager.Instance.Common.AchievementManager.TriggerAchievement(AchievementData.AchievementName.CakeIsAlive);
        return AchievementData.GetAchievementName(AchievementData.AchievementName.CakeIsAlive);
    }

    public static string GetAchievements()
    {
        IEnumerable<Steamworks.Data.Achievement> achievements = Player_Manager.Instance.Common.AchievementManager.GetAchievements();

        string lastAchievementName = "NA";

        if (achievements != null)
        {
            CustomDebug.Log("--- All Steam achievements:\n", DebugType.PlatformAPIs);

            foreach (Steamworks.Data.Achievement achievement in achievements)
            {
                lastAchievementName = achievement.Name;
                CustomDebug.Log(string.Format("Name: {0} - Unlocked: {1} - Time: {2}", achievement.Name, achievement.State, achievement.UnlockTime), DebugType.PlatformAPIs);
            }
        }

        return lastAchievementName;
    }

    public static string SteamInfo()
    {
        CustomDebug.Log(string.Format("Steam App ID: {0}", SteamManager.CurrentSteamAppId), DebugType.PlatformAPIs);

        CustomDebug.Log(string.Format("--- F2T DLC {0} installed: {1}", SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID, Steamworks.SteamApps.IsDlcInstalled((Steamworks.AppId)SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID)), DebugType.PlatformAPIs);

        IEnumerable<Steamworks.Data.DlcInformation> dlcInfo = Steamworks.SteamApps.DlcInformation();

        CustomDebug.Log("All avilable DLCs:\n\n", DebugType.PlatformAPIs);

        foreach (Steamworks.Data.DlcInformation dlc in dlcInfo)
        {
            CustomDebug.Log(string.Format("* DLC {0} ({1} Available: {2}", dlc.Name, dlc.AppId, dlc.Available), DebugType.PlatformAPIs);
        }

        CustomDebug.Log($"Steam ID: {Steamworks.SteamClient.SteamId}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam Name: {Steamworks.SteamClient.Name}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam IsValid: {Steamworks.SteamClient.IsValid}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam AppOwner: {Steamworks.SteamApps.AppOwner}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam GameLanguage: {Steamworks.SteamApps.GameLanguage}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam IsSubscribed: {Steamworks.SteamApps.IsSubscribed}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam IsSubscribedFromFreeWeekend: {Steamworks.SteamApps.IsSubscribedFromFreeWeekend}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam IsSubscribedFromFamilySharing: {Steamworks.SteamApps.IsSubscribedFromFamilySharing}", DebugType.PlatformAPIs);

        CustomDebug.Log($"Steam SecondsSinceAppActive: {Steamworks.SteamUtils.SecondsSinceAppActive}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam SecondsSinceComputerActive: {Steamworks.SteamUtils.SecondsSinceComputerActive}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam IPCountry: {Steamworks.SteamUtils.IpCountry}", DebugType.PlatformAPIs);
        CustomDebug.Log($"Steam IsSteamInBigPictureMode: {Steamworks.SteamUtils.IsSteamInBigPictureMode}", DebugType.PlatformAPIs);

        CustomDebug.Log(string.Format("Steam GameLanguage: {0}", Steamworks.SteamApps.GameLanguage), DebugType.PlatformAPIs);
        CustomDebug.Log(string.Format("Steam IsCloudEnabled: {0}", Steamworks.SteamRemoteStorage.IsCloudEnabled), DebugType.PlatformAPIs);
        CustomDebug.Log(string.Format("Steam IsCloudEnabledForAccount: {0}", Steamworks.SteamRemoteStorage.IsCloudEnabledForAccount), DebugType.PlatformAPIs);
        CustomDebug.Log(string.Format("Steam IsCloudEnabledForApp: {0}", Steamworks.SteamRemoteStorage.IsCloudEnabledForApp), DebugType.PlatformAPIs);

        CustomDebug.Log(string.Format("Steam BuildId: {0}", Steamworks.SteamApps.BuildId), DebugType.PlatformAPIs);
        CustomDebug.Log(string.Format("Steam CurrentBetaName: {0}", Steamworks.SteamApps.CurrentBetaName), DebugType.PlatformAPIs);
        CustomDebug.Log(string.Format("Steam PurchaseTime: {0}", Steamworks.SteamApps.PurchaseTime((Steamworks.AppId)SteamManager.CurrentSteamAppId).ToLongDateString()), DebugType.PlatformAPIs);

        return "See log";
    }

    public static string ResetAchievements()
    {
        Player_Manager.Instance.Common.AchievementManager.ManualResetAchievements(true);
        return "Reset";
    }

    public static string GetSteamVersion()
    {
        return Player_Manager.Instance.Common.AchievementManager.GetSteamVersion().ToString();
    }

    public static string GetSteamLanguage()
    {
        return ((Language)SteamManager.GetSteamLanguage()).ToString();
    }

    public static string DLC_FULL_GAME()
    {
        F2TManager.OpenDLCSteamOverlay(SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID);
        return SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID.ToString();
    }

    public static string LayersOfFearDLCTest()
    {
        F2TManager.OpenDLCSteamOverlay(SteamManager.LAYERS_OF_FEAR_DLC_ID_TEMP);
        return SteamManager.LAYERS_OF_FEAR_DLC_ID_TEMP.ToString();
    }

    public static string DLC_UPGRADE_PACKAGE()
    {
        F2TManager.OpenDLCSteamOverlay(SteamManager.LIGHTMATTER_DLC_UPGRADE);
        return SteamManager.LIGHTMATTER_DLC_UPGRADE.ToString();
    }

    public static string GetCurrentPlayerState()
    {
        string currentState = Player_Manager.Instance.CurrentState.GetType().ToString();
        CustomDebug.Log(currentState, DebugType.State);
        return currentState;
    }

    public static string SetPlayerToStandardState()
    {
        Player_Manager.Instance.SetState(typeof(Player_State_Standard));

        return Player_Manager.Instance.CurrentState.GetType().ToString();
    }

    public static string GetScenesActivated()
    {
        Loading_RootManager root = Player_Manager.Instance.Common.LoadingRootManager;
        string typeArray = "";

        if (root != null)
        {
            for (int i = 0; i < root._scenesActivated.Count; i++)
            {
                typeArray += root._scenesActivated[i] + "; ";
                CustomDebug.Log("Scene activated: " + root._scenesActivated[i], DebugType.SceneLoading);
            }

            return root._scenesActivated.Count.ToString();
        }

        return "NA";
    }

    public static string GetScenesLoadedInMemory()
    {
        Loading_RootManager root = Player_Manager.Instance.Common.LoadingRootManager;
        string typeArray = "";

        if (root != null)
        {
            for (int i = 0; i < root._scenesLoadedInMemory.Count; i++)
            {
                typeArray += root._scenesLoadedInMemory[i] + "; ";
                CustomDebug.Log("Scene loaded into memory: " + root._scenesLoadedInMemory[i], DebugType.SceneLoading);
            }

            return root._scenesLoadedInMemory.Count.ToString();
        }

        return "NA";
    }
}
