/*
 * Shows speedrun statistics on UI texts every frame, read from EventLogManager's level and total
 * counters. Enabling the component raises the static SPEEDRUN_ENABLE flag and allows noclip.
 * Disabling it clears both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedRunningManager : MonoBehaviour
{
    public Text LevelTime;
    public Text TotalTime;

    public Text LevelDeaths;
    public Text TotalDeaths;

    public Text Pickups;
    public Text ButtonsPushed;
    public Text Jumps;

    public static bool SPEEDRUN_ENABLE;
    
    /// <summary>
    /// Reused by ConvertToMinutesHours on each call instead of holding any lasting state.
    /// </summary>
    private System.TimeSpan _timeSpan;
    void OnEnable()
    {
        DebugChanger.CanEnableNoClip = true;
        SPEEDRUN_ENABLE = true;
    }
    void OnDisable()
    {
        DebugChanger.CanEnableNoClip = false;
        SPEEDRUN_ENABLE = false;
    }
    
	void Update ()
    {
        // Time
        if (Player_Manager.Instance.Common.LoadingRootManager != null) // in case we have a custom level, we want to disregard the Start Room numeration
		    LevelTime.text = $"({(Player_Manager.Instance.Common.LoadingRootManager.CurrentLevelIndex + 1)}) - " + ConvertToMinutesHours(EventLogManager.TimeInLevel);
        else
        {
            // Shows the time without the level number prefix; with a loading root present, index 0
            // is shown as "(1) - ".
            LevelTime.text = ConvertToMinutesHours(EventLogManager.TimeInLevel);
        }
        TotalTime.text = ConvertToMinutesHours(EventLogManager.TotalTimeInGame);
        
        // Deaths
        LevelDeaths.text = EventLogManager.DeathsInLevel.ToString();
        TotalDeaths.text = EventLogManager.TotalDeaths.ToString();
                
        Pickups.text = EventLogManager.TotalPortableLampPickupCount.ToString();
        ButtonsPushed.text = EventLogManager.TotalButtonPushCount.ToString();
        Jumps.text = EventLogManager.TotalJumpCount.ToString();
    }

    /// <summary>
    /// Formats as HH:MM:SS from the TimeSpan's hour, minute and second parts, so whole days are
    /// dropped: 90061 seconds (1 day, 1 h, 1 min, 1 s) shows as "01:01:01".
    /// </summary>
    string ConvertToMinutesHours(float seconds)
    {
        _timeSpan = System.TimeSpan.FromSeconds(seconds);
        return string.Format("{0:D2}:{1:D2}:{2:D2}", _timeSpan.Hours, _timeSpan.Minutes, _timeSpan.Seconds);
    }
}
