/*
 * Wraps Steamworks user stats and achievements for the game. Most calls return early, or return a
 * default, until SteamManager reports that Steam is initialized. Triggering an achievement or
 * adding to a stat is followed by StoreStats, so the change is stored right away. Achievements are
 * addressed through AchievementData names. A manual reset clears stats, then writes the current
 * version stat back and requests fresh stats.
 */
using System.Collections.Generic;
using Steamworks;
using Steamworks.Data;
using UnityEngine;

public class SteamAchievementManager : MonoBehaviour
{
    #region Monobehavior Functions
    void OnEnable()
    {
        SteamManager.OnSteamHasBeenInitialized += CheckIfUsingNewerVersion;
    }

    void OnDisable()
    {
        SteamManager.OnSteamHasBeenInitialized -= CheckIfUsingNewerVersion;
    }
    #endregion //Monobehavior Functions

    #region Stat handling

    /// <summary>
    /// Triggers Daky2 defined achievements. Note that the actual achievement must be defined on the Steam server, or nothing will happen.
    /// </summary>
    public void TriggerAchievement(AchievementData.AchievementName achievement)
    {
        // Trailer mode suppresses achievements entirely, before Steam's state is even checked.
        if ( BuildManager.TrailerMode )
            return;

        if ( !SteamManager.SteamHasBeenInitialized )
        {
            CustomDebug.Log(string.Format("Trying to trigger achievement {0}, but Steam not initalized", achievement), DebugType.PlatformAPIs);
            return;
        }

        // Maps the game's enum value to the name string that the Steam achievement uses.
        string achievementName = AchievementData.GetAchievementName( achievement );

        CustomDebug.Log("Triggered achievement: " + achievementName, DebugType.PlatformAPIs);

        Achievement steamAchievement = new Achievement(achievementName);
        steamAchievement.Trigger();

        SteamUserStats.StoreStats();
    }

    public void AddToStats(string statName, int value)
    {
        if ( !SteamManager.SteamHasBeenInitialized) {return;}

        SteamUserStats.AddStat(statName, value);
        SteamUserStats.StoreStats();
    }

    public void AddToStats(string statName, float value)
    {
        if ( !SteamManager.SteamHasBeenInitialized) {return;}

        SteamUserStats.AddStat(statName, value);
        SteamUserStats.StoreStats();
    }

    public void IndicateStatsProgress(string achievementName, string statName, int max)
    {
        if ( !SteamManager.SteamHasBeenInitialized) {return;}

        // The progress shown comes from the stored stat value read back here, not from a value
        // passed in.
        int currentProgress = GetStatInt( statName );
        SteamUserStats.IndicateAchievementProgress( achievementName, currentProgress, max );
    }

    /// <summary>
    /// Gets all achievements defined in Daky2 that are defined on the Steam server
    /// </summary>
    public IEnumerable<Achievement> GetAchievements()
    {
        // Callers get null, not an empty sequence, before Steam is ready.
        if ( !SteamManager.SteamHasBeenInitialized) {return null;}

        return SteamUserStats.Achievements;
    }

    public int GetStatInt(string statName)
    {
        // Returns 0 when Steam is not ready, which looks the same as a stored zero.
        if ( !SteamManager.SteamHasBeenInitialized) {return 0;}

        return SteamUserStats.GetStatInt( statName );
    }

    public float GetStatFloat(string statName)
    {
        if ( !SteamManager.SteamHasBeenInitialized) {return 0f;}

        return SteamUserStats.GetStatFloat( statName );
    }
    #endregion // STAT HANDLING

    #region cheatactivation
    public void ManualResetAchievements(bool resetAchievements )
    {
        ResetSteamStats( resetAchievements );
    }
    #endregion //cheatactivation

    public float GetSteamVersion()
    {
        return SteamUserStats.GetStatFloat( AchievementData.STAT_VERSION );
    }

    private void CheckIfUsingNewerVersion()
    {
    }

    private void ResetSteamStats(bool resetAchievements)
    {
        if (resetAchievements)
        {
            CustomDebug.Log("All Steam stats and achievements have been manually reset", DebugType.PlatformAPIs);
        }
        else
        {
            CustomDebug.Log("All Steam stats have been manually reset", DebugType.PlatformAPIs);
        }

        // With true, achievements are cleared along with the stats.
        SteamUserStats.ResetAll( resetAchievements );

        // The version stat is added back right after the wipe so that the reset leaves it set.
        // AddToStats skips this if Steam is not initialized.
        AddToStats( AchievementData.STAT_VERSION, BuildManager.CURRENT_VERSION );

        //Also, throw this in so we make sure the version stat is good
        SteamUserStats.RequestCurrentStats();
    }
}
