/*
 * Stores the player's progress: the current level, the highest level reached, and lists of
 * unlocked voice-over and music event paths. Each mutator changes these fields and then, unless
 * told not to, asks the save manager to write the whole object to disk. That save manager is
 * reached through the player manager singleton. The bulk unlock fetches every voice-over and music
 * path from the audio master bank, adds them with saving turned off, and saves once at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameProgressData
{
    [SerializeField]
    public List<string> VoiceOversUnlocked = new List<string>();

    [SerializeField]
    public List<string> MusicUnlocked = new List<string>();

    public int CurrentLevel;//can be used to return to the level you left off from
    public int HighestUnlockedLevel;

    /// <summary>
    /// Zero or negative values leave CurrentLevel unchanged, but HighestUnlockedLevel can only
    /// grow. With HighestUnlockedLevel at 3, SetLevel(5) sets both fields to 5, while SetLevel(2)
    /// keeps the highest at 3.
    /// </summary>
    public void SetLevel(int currentLevel, bool saveAutomatically = true)
    {
        if (currentLevel > 0)
        {
            CurrentLevel = currentLevel;
        }

        if (currentLevel > HighestUnlockedLevel)
        {
            HighestUnlockedLevel = currentLevel;
        }

        if (saveAutomatically)
        {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();
        }
    }

    public void UnlockVoiceOver(string voPath, bool saveAutomatically = true)
    {
        // The Contains check keeps the list free of duplicates, so unlocking the same path twice
        // still saves but adds nothing.
        if (!VoiceOversUnlocked.Contains(voPath))
        {
            VoiceOversUnlocked.Add(voPath);
        }
        if (saveAutomatically)
        {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();
        }
    }

    public void UnlockMusic(string musicPath, bool saveAutomatically = true)
    {
        if (!MusicUnlocked.Contains(musicPath))
        {
            MusicUnlocked.Add(musicPath);
        }
        if (saveAutomatically)
        {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();
        }
    }

    public void UnlockAllLevels(bool saveAutomatically = true)
    {
        // Any later SetLevel below this value leaves it in place, since SetLevel only raises the
        // highest level.
        HighestUnlockedLevel = 9001;//it's over 9000

        if (saveAutomatically)
        {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();
        }
    }

    /// <summary>
    /// This is static, so it needs no loaded progress. It queries the bank again on every call and
    /// returns only the two list lengths.
    /// </summary>
    public static void GetTotalVOandMusicCount(out int voCount, out int musicCount)
    {
        GetAllFmodVOsAndMusic(out List<string> allVOs, out List<string> allMusic);
        voCount = allVOs.Count;
        musicCount = allMusic.Count;
    }

    public void UnlockAllMusicAndVoiceOvers()
    {
        GetAllFmodVOsAndMusic(out List<string> allVOs, out List<string> allMusic);

        for (int i = 0; i < allVOs.Count; i++)
        {
            UnlockVoiceOver(allVOs[i], false);
        }

        for (int i = 0; i < allMusic.Count; i++)
        {
            UnlockMusic(allMusic[i], false);
        }

        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();
    }

    /// <summary>
    /// Fresh lists are created here and filled by the music manager through ref, so callers always
    /// receive non-null lists.
    /// </summary>
    private static void GetAllFmodVOsAndMusic(out List<string> allVOs, out List<string> allMusic)
    {
        allVOs = new List<string>();
        allMusic = new List<string>();

        MusicManager.GetAllFmodEventsInMasterBank(ref allVOs, ref allMusic);
    }

    public void ClearAll(bool saveAutomatically = true)
    {
        CurrentLevel = 0;
        HighestUnlockedLevel = 0;
        VoiceOversUnlocked.Clear();
        MusicUnlocked.Clear();

        if (saveAutomatically)
        {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.SaveGameProgressToFile();
        }
    }
}
