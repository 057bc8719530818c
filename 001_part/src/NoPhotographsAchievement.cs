/*
 * Grants the NoPictures achievement the first time a screenshot is detected, then destroys itself.
 * Detection comes either from Steam's screenshot-ready event or from a Print or SysReq key release
 * seen in OnGUI. Start makes the object persist across scene loads so the watch continues between
 * levels.
 */
using UnityEngine;

public class NoPhotographsAchievement : MonoBehaviour
{
    [Tooltip("This will trigger when in midway-hub, to encourage player to come back later.")]
    public TriggerCall VoiceToPlayWhenInMidwayHub;

    private void Start()
    {
        // DontDestroyOnLoad applies only to root objects, so the parent is cleared first.
        transform.parent = null;
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // Subscribes only when Steam is initialized; OnDisable repeats the check so that it
        // unsubscribes to match.
        if (SteamManager.SteamHasBeenInitialized)
        {
            Steamworks.SteamScreenshots.OnScreenshotReady += SteamScreenshots_OnScreenshotReady;
        }
    }

    private void OnDisable()
    {
        if (SteamManager.SteamHasBeenInitialized)
        {
            Steamworks.SteamScreenshots.OnScreenshotReady -= SteamScreenshots_OnScreenshotReady;
        }
    }

    private void SteamScreenshots_OnScreenshotReady(Steamworks.Data.Screenshot obj)
    {
        CustomDebug.Log("Steam screenshot has been taken", DebugType.PlatformAPIs);
        TakePhotograph();
    }

    private void TakePhotograph()
    {
        // The voice line plays only if one is assigned and no audio log is currently playing.
        if (Player_Manager.Instance.Common.AudioLogManager.CurrentPlayStatus != AudioLogManager.PlayingStatus.Playing && VoiceToPlayWhenInMidwayHub != null)
        {
            VoiceToPlayWhenInMidwayHub.Trigger(false);
        }

        Player_Manager.Instance.Common.AchievementManager.TriggerAchievement(AchievementData.AchievementName.NoPictures);
        // Destroying the object stops further detection, so the achievement fires at most once.
        Destroy(gameObject);
    }

    private void OnGUI()
    {
        if (PrintKeyDown())
        {
            TakePhotograph();
        }
    }

    private bool PrintKeyDown()
    {
        // Fires on key release of either SysReq or Print.
        if (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.SysReq)
        {
            return true;
        }
        if (Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Print)
        {
            return true;
        }
        return false;
    }
}
