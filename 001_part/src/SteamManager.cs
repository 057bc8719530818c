/*
 * Starts the game either straight into scene 1 or through Steam, then keeps the Steam client
 * serviced for the rest of the session. LaunchTheGameViaSteam picks the path. The Steam path
 * deletes steam_appid.txt and calls SteamClient.Init, and it loads scene 1 only when that
 * succeeds; a failed Init quits the game. The static SteamHasBeenInitialized flag gates callback
 * pumping in Update, shutdown on quit, the language lookup and the DLC checks F2TManager makes.
 * OnSteamHasBeenInitialized is raised at the moment the flag turns true.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SteamManager : MonoBehaviour
{
    #region DLC
    /// <summary>
    /// Set from GetSteamAppID at launch, and stays 0 until LaunchTheGameViaSteam runs.
    /// </summary>
    public static uint CurrentSteamAppId;

    // DLC ids
    public readonly static uint LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID = 1179290;
    public readonly static uint LIGHTMATTER_DLC_UPGRADE = 405121;
    public readonly static uint LAYERS_OF_FEAR_DLC_ID_TEMP = 493530;

    private const uint LIGHTMATTER_STEAM_BASE_APP_ID = 994140;

    /// <summary>
    /// Set true only in InitializeSteam, after Init returns without throwing.
    /// </summary>
    public static bool SteamHasBeenInitialized { get; private set; }

    public delegate void SteamInitialization();
    public static event SteamInitialization OnSteamHasBeenInitialized;
    #endregion

    public void LaunchTheGameViaSteam()
    {
        CurrentSteamAppId = GetSteamAppID;
        // The editor, or an id of 0, skips Steam entirely, so SteamHasBeenInitialized stays false
        // on this path.
        if (Application.isEditor || CurrentSteamAppId == 0)
        {
            StartWithoutSteam();
        }
        else
        {
            StartWithSteam();
        }
    }

    private void StartWithoutSteam()
    {
        SceneManager.LoadScene(1);
        // Without Steam this object has nothing left to do, since Update and OnApplicationQuit act
        // only once Steam was initialized.
        Destroy(gameObject);
    }

    private void StartWithSteam()
    {
        RemoveSteamAppIdText();
        InitializeSteam();
        // If Init threw, InitializeSteam has already asked the application to quit and no scene is
        // loaded here.
        if (SteamHasBeenInitialized)
        {
            SceneManager.LoadScene(1);
        }
    }

    private uint GetSteamAppID
    {
        get
        {
            return LIGHTMATTER_STEAM_BASE_APP_ID;
        }
    }

    private void RemoveSteamAppIdText()
    {
        // Delete the steam_appid.txt file if it exists
        string filePath = "steam_appid.txt";
        // A failed delete is logged, and the game quits only if the file still exists afterwards.
        if (File.Exists(filePath))
        {
            try
            {
                File.Delete(filePath);
            }
            catch (Exception e)
            {
                CustomDebug.LogError(e.Message, DebugType.PlatformAPIs);
                if (File.Exists(filePath))
                {
                    CustomDebug.LogError($"Cannot delete {filePath}. Quitting ...", DebugType.PlatformAPIs);
                    Application.Quit();
                }
            }
        }
    }

    private void CheckIfLaunchedOutSideSteam()
    {
        try
        {
            // RestartAppIfNecessary returning true means this process should exit so Steam can
            // relaunch the game; an exception here also quits.
            if (Steamworks.SteamClient.RestartAppIfNecessary(GetSteamAppID))
            {
                CustomDebug.Log($"Game launched outside Steam - restarting (AppID: {GetSteamAppID})", DebugType.PlatformAPIs);
                Application.Quit();
            }
        }
        catch (Exception)
        {
            CustomDebug.Log($"Couldn't initialize Steam - qutting game (AppID: {GetSteamAppID})", DebugType.PlatformAPIs);
            Application.Quit();
        }
    }

    private void InitializeSteam()
    {
        try
        {
            // The flag is set and the event raised only if Init returns without throwing; any
            // exception quits the game.
            Steamworks.SteamClient.Init(GetSteamAppID, asyncCallbacks: true);
            SteamHasBeenInitialized = true;
            if (OnSteamHasBeenInitialized != null)
            {
                OnSteamHasBeenInitialized();
            }
        }
        catch (Exception)
        {
            CustomDebug.Log($"Couldn't initialize Steam - qutting game", DebugType.PlatformAPIs);
            Application.Quit();
        }
    }

    private void Update()
    {
        if (SteamHasBeenInitialized)
        {
            Steamworks.SteamClient.RunCallbacks();
        }
    }

    private void OnApplicationQuit()
    {
        if (SteamHasBeenInitialized)
        {
            Steamworks.SteamClient.Shutdown();
        }
    }

    /// <summary>
    /// Return the current language set on the user's Steam
    /// Refer to this method when using Steamworks.SteamApps.GameLanguage to determine the current language
    /// </summary>
    /// <returns>-1 if Steam isn't initialized or the language isn't supported</returns>
    public static int GetSteamLanguage()
    {
        if (!SteamHasBeenInitialized)
        {
            return -1;
        }
        else
        {
            // Matching is by substring on the lowercased name, and the checks run top to bottom,
            // so the first match wins; for example latam gives 4, brazilian gives 6 and tchinese
            // gives 7.
            string language = Steamworks.SteamApps.GameLanguage.ToLower();
            if (language.Contains("english"))
            {
                return 0;
            }
            else if (language.Contains("french"))
            {
                return 1;
            }
            else if (language.Contains("italian"))
            {
                return 2;
            }
            else if (language.Contains("german"))
            {
                return 3;
            }
            else if (language.Contains("spanish") || language.Contains("latam"))
            {
                return 4;
            }
            else if (language.Contains("russian"))
            {
                return 5;
            }
            else if (language.Contains("brazilian") || language.Contains("portuguese"))
            {
                return 6;
            }
            else if (language.Contains("schinese") || language.Contains("tchinese") || language.Contains("chinese"))
            {
                return 7;
            }
            else if (language.Contains("japanese"))
            {
                return 8;
            }
            else if (language.Contains("danish"))
            {
                return 9;
            }

            // Any name not listed above, such as korean, yields -1, the same value returned when
            // Steam is not initialized.
            return -1;
        }
    }
}
