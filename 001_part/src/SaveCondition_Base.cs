using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global conditions register themselves while enabled. AllConditionsAreMet checks only those, and
/// stops at the first failure.
/// </summary>
public abstract class SaveCondition_Base : MonoBehaviour
{

    /*** EVENTS ***/
    public static event SaveManager.CheckpointDelegate OnSavingCheckpointFailure;

	[Tooltip("If FALSE: This condition will only be checked by a checkpoint that has a reference to this.")]
	public bool IsGlobalSaveCondition = true;

    protected static List<SaveCondition_Base> AllSaveConditions = new List<SaveCondition_Base>();

    private static readonly float ERROR_LOG_INTERVAL = 0.5f;
    private static float _errorLogDelay;
    public static bool LogCheckpointing = false;

    /*** UNITY METHODS ***/

    public void OnEnable()
    {
        // The flag should not change while enabled, or the Remove in OnDisable will not match the
        // earlier Add.
        if (IsGlobalSaveCondition)
        {
            AllSaveConditions.Add(this);
        }
    }

    public void OnDisable()
    {
        if (IsGlobalSaveCondition)
        {
            AllSaveConditions.Remove(this);
        }
    }

    public static bool AllConditionsAreMet()
    {
        for (int i = 0; i < AllSaveConditions.Count; i++)
        {
            // Destroyed entries compare equal to null and are skipped instead of failing the
            // check.
            if (AllSaveConditions[i] != null && !AllSaveConditions[i].ConditionIsMet())
            {
                ErrorLogWhenConditionsAreNotMet(AllSaveConditions[i].ToString(), AllSaveConditions[i]);
                return false;
            }
        }

        return true;
    }

    // The purpose of this method is that it has a delay on the regular Debug,
    // so we do not spam the debug log. It is important that we are still able
    // to see the debug logs esp. if something goes wrong.
    public static void ErrorLogWhenConditionsAreNotMet(string objectName, SaveCondition_Base saveCondition)
    {
        // The delay starts at 0 and grows by Time.deltaTime only on calls that do not log. With
        // one failing call per frame, the log and the event fire about every 0.5 s, and never on
        // the first call. The event fires whatever LogCheckpointing is set to.
        if (_errorLogDelay >= ERROR_LOG_INTERVAL)
        {
            _errorLogDelay = 0;
            if (LogCheckpointing)
                CustomDebug.Log(string.Format("Checkpoint could not be created because condition {0} was not met: {1}", objectName, saveCondition.ErrorMessageWhenConditionIsNotMet()), DebugType.Checkpoint, saveCondition);

            if (OnSavingCheckpointFailure != null)
            {
                OnSavingCheckpointFailure();
            }
        }
        else
        {
            _errorLogDelay += Time.deltaTime;
        }
    }

    public abstract bool ConditionIsMet();
    public abstract string ErrorMessageWhenConditionIsNotMet();
}
