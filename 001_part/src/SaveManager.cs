/*
 * Runs the checkpoint system with static state. CreateDataContainersForAllSavables finds every
 * ISavable in the scene, skips the player and non-MonoBehaviour savables, and gives each of the
 * rest its own SaveStateContainer. SaveAll calls Save on every active container and then saves the
 * player separately. ReloadScene and ReloadPlayer do the matching Reload calls. Containers must be
 * created before any save or reload, or those loops have nothing to act on. CanMakeCheckpoint uses
 * the enable flag, the first-checkpoint flag and the last save time to limit how often saves
 * happen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SaveManager : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// CanMakeCheckpoint uses a strict comparison: after a save at time 10, asking at 14.9 gives
    /// false and asking at 15.1 gives true.
    /// </summary>
    public static float CHECKPOINT_TIME_INTERVAL = 5f; //The amount of time that needs to pass between making a checkpoint - Prevents making too many checkpoints within a few seconds
    public static bool CHECKPOINT_SYSTEM_ENABLED = true;

    #endregion

    #region Privates
    /// <summary>
    /// True only while SaveAll runs, so CanMakeCheckpoint returns false to event handlers that ask
    /// during a save.
    /// </summary>
    private static bool _currentlySavingCheckpoint = false;
    private static float _previousSaveTime = 0f;
    /// <summary>
    /// Lets the first checkpoint skip the interval; the first SaveAll clears it. Being static, it
    /// stays cleared for the rest of the run.
    /// </summary>
    private static bool _firstCheckpoint = true;


    #endregion

    #region References
    public static SaveManager Instance;

    public List<SaveStateContainer> MySaveDataContainers;
    public static List<ISavable> AllSavables = new List<ISavable>(); //Static with no Awake so that the order is the same for every object
    public static ISavable PlayerSavable;
    public static SaveStateContainer PlayerSaveStateContainer;

    #endregion

    #region Events
    public delegate void CheckpointDelegate();
    public static event CheckpointDelegate OnSavingCheckpointSuccess;
    public static event CheckpointDelegate OnLoadingCheckpointSuccess;

    #endregion

    #region Properties
    public static bool CanMakeCheckpoint
    {
        get
        {
            // The disabled check comes first, so it blocks even the first checkpoint.
            if (!CHECKPOINT_SYSTEM_ENABLED) { return false; }
            if (_firstCheckpoint) { return true; }

            if (!_currentlySavingCheckpoint)
            {
                return Time.time - _previousSaveTime > CHECKPOINT_TIME_INTERVAL;
            }
            return false;
        }
    }
    
    #endregion

    #region CreateDataContainersForAllSavables
    
    public void CreateDataContainersForAllSavables()
    {
        AllSavables.Clear();
        MySaveDataContainers = new List<SaveStateContainer>();
        // The scene search results are copied into a separate list before the loop.
        List<ISavable> allSavables = new List<ISavable>(StaticHelperClass.FindAllInterfacesOfType<ISavable>());
        foreach (ISavable savable in allSavables)
        {
            // A savable that is already in the list is logged and skipped.
            if (AllSavables.Contains(savable))
            {
                CustomDebug.Log(string.Format("Trying to add {0}, but list already contains it", savable), DebugType.SceneLoading, this);
                continue;
            }
            MonoBehaviour savableBehaviour = savable as MonoBehaviour;
            // A savable needs a GameObject to hold its container; player-tagged objects are
            // skipped because the player is saved separately in SaveAll.
            if (savableBehaviour == null) { continue; }
            if (savableBehaviour.gameObject.CompareTag(LayerManager.PLAYER_TAG)) { continue; }
            SaveStateContainer container = null;
            // The container starts as null, so every call adds a new SaveStateContainer to each
            // object, and calling this method twice gives each object two containers.
            if (container == null)
            {
                container = savableBehaviour.gameObject.AddComponent<SaveStateContainer>();
            }
            // Each container gets a new, empty SaveData, so earlier saved state is not carried
            // into it.
            container.InitializeSaveDataContainer(savable);
            MySaveDataContainers.Add(container);
            AllSavables.Add(savable);
        }
    }
    #endregion

    #region OnDestroy
    void OnDestroy()
    {
        AllSavables.Clear();
    }
    #endregion

    #region FindInstance
    public static void FindInstance()
    {
        Instance = FindObjectOfType<SaveManager>();
    }
    #endregion


    #region Checkpoint System
    #region SaveAll
    public static void SaveAll()
    {
        if (Instance == null)
        {
            // SaveAll looks for an instance itself, but ReloadScene only logs and returns when
            // Instance is null.
            FindInstance();
            if (Instance == null)
            {
                CustomDebug.LogError("ERROR! SaveManager instance not assigned!", DebugType.Checkpoint, null);
                return;
            }
        }

        _currentlySavingCheckpoint = true;
        _firstCheckpoint = false;

        for (int i = 0; i < Instance.MySaveDataContainers.Count; i++)
        {
            // Containers on inactive objects are skipped, so their SaveData keeps whatever was
            // saved last time.
            if (Instance.MySaveDataContainers[i] != null && Instance.MySaveDataContainers[i].MySavable != null && Instance.MySaveDataContainers[i].MySaveData != null && Instance.MySaveDataContainers[i].gameObject.activeInHierarchy)
            {
                Instance.MySaveDataContainers[i].MySavable.Save(Instance.MySaveDataContainers[i].MySaveData);
            }
        }

        if (OnSavingCheckpointSuccess != null)
        {
            // The success event fires before the player is saved, so handlers still see the
            // player's previous SaveData.
            OnSavingCheckpointSuccess.Invoke();
        }

        //Special fix for the player, for some saved data
        if (Player_Manager.Instance != null && Player_Manager.Instance.Common != null && Player_Manager.Instance.Common.SavablePlayer != null && Player_Manager.Instance.Common.SavablePlayer.MySaveStateContainer != null && Player_Manager.Instance.Common.SavablePlayer.MySaveStateContainer.MySaveData != null)
        {
            Player_Manager.Instance.Common.SavablePlayer.Save(Player_Manager.Instance.Common.SavablePlayer.MySaveStateContainer.MySaveData);
        }
        

        // The next CanMakeCheckpoint check measures the interval from this moment.
        SetPreviousSaveTime();
        _currentlySavingCheckpoint = false;
    }
    #endregion

    #region ReloadScene
    public static void ReloadScene()
    {
        if (Instance == null)
        {
            CustomDebug.Log("ERROR! SaveManager instance not assigned!", DebugType.Checkpoint, null);
            return;
        }

        for (int i = 0; i < Instance.MySaveDataContainers.Count; i++)
        {
            if (Instance.MySaveDataContainers[i] != null && Instance.MySaveDataContainers[i].MySavable != null && Instance.MySaveDataContainers[i].MySaveData != null && Instance.MySaveDataContainers[i].gameObject.activeInHierarchy)
            {
                Instance.MySaveDataContainers[i].MySavable.Reload(Instance.MySaveDataContainers[i].MySaveData);
            }
        }

        if (OnLoadingCheckpointSuccess != null)
        {
            OnLoadingCheckpointSuccess.Invoke();
        }

        CustomDebug.Log("Reloading scene", DebugType.Checkpoint, null);
    }
    #endregion

    #region ReloadPlayer
    public static void ReloadPlayer()
    {
        // There are no null checks here, so this needs Player_Manager and the player's container
        // to exist. It also resets the save time, so the interval starts again after a reload.
        Player_Manager.Instance.Common.SavablePlayer.Reload(Player_Manager.Instance.Common.SavablePlayer.MySaveStateContainer.MySaveData);
        CustomDebug.Log("Reloading player", DebugType.Checkpoint, null);
        SetPreviousSaveTime();
    }
    #endregion

    #region SetPreviousSaveTime
    private static void SetPreviousSaveTime()
    {
        _previousSaveTime = Time.time;
    }
    #endregion

    #region ToggleCheckpointSystem
    /// <summary>
    /// This method turns on and off the checkpoint system
    /// </summary>
    /// <param name="enable">If true, then the checkpoint system will be enabled</param>
    public static void ToggleCheckpointSystem(bool enable)
    {
        // The flag only affects CanMakeCheckpoint; SaveAll does not check it.
        CustomDebug.Log(string.Format("Checkpoint system enabled: {0}", enable), DebugType.Checkpoint, null);
        CHECKPOINT_SYSTEM_ENABLED = enable;
    }
    #endregion
    #endregion
}
