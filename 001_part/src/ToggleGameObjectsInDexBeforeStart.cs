using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to temporarily override activation state of a list of managers before Start is called. Note - use priority to order.
/// </summary>
public class ToggleGameObjectsInDexBeforeStart : MonoBehaviour
{
    public List<GameObject> GameObjetsToToggleBeforeStart;

    private List<bool> _previousToggleStates;
    private bool _hasSetAllToActive = false;

    #region Public

    /// <summary>
    /// Loop through backwards so null entries can be removed from the list
    /// </summary>
    public void ActivateAllGameObjects()
    {
        // Only logs. An empty list leaves _previousToggleStates empty, so Restore later refuses to
        // run.
        if (GameObjetsToToggleBeforeStart == null || GameObjetsToToggleBeforeStart.Count == 0)
        {
            CustomDebug.LogError("Error - GameObjetsToToggleBeforeStart is null/empty!", DebugType.SceneLoading, this);
        }

        _previousToggleStates = new List<bool>();
        // Walks backwards so RemoveAt does not shift entries not yet visited. Insert(0) keeps the
        // states aligned with the surviving entries. Example: [A, null, B] becomes [A, B] with
        // states [a, b].
        for (int i = GameObjetsToToggleBeforeStart.Count - 1; i >= 0; i--)
        {
            if (GameObjetsToToggleBeforeStart[i] == null)
            {
                GameObjetsToToggleBeforeStart.RemoveAt(i);
                continue;
            }

            _previousToggleStates.Insert(0, GameObjetsToToggleBeforeStart[i].activeSelf);
            GameObjetsToToggleBeforeStart[i].SetActive(true);
        }

        _hasSetAllToActive = true;
    }

    public void RestoreAllGameObjectsToOriginalState()
    {
        // Requires a prior ActivateAllGameObjects. States are not cleared afterwards, so calling
        // this again repeats the restore.
        if (!_hasSetAllToActive || _previousToggleStates == null || _previousToggleStates.Count == 0)
        {
            CustomDebug.LogError("Error - need to call SetAllObjectsToActiveState first!", DebugType.SceneLoading, this);
            return;
        }

        for (int i = 0; i < GameObjetsToToggleBeforeStart.Count; i++)
        {
            // Assumes the list has not changed since activation, so each index still matches its
            // saved state.
            GameObjetsToToggleBeforeStart[i].SetActive(_previousToggleStates[i]);
        }
    }
    #endregion
}
