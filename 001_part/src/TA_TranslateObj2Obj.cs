/*
 * Moves one or more transforms to a destination transform when triggered. It either teleports them
 * or attaches an IA_TranslateObj2Obj component that is given the destination with a duration or a
 * speed. The transforms come from another TriggerAction's spawned objects or from a fixed list,
 * and the destination comes from one field or from a list picked by index. An optional trigger is
 * handed to each translator, or fired at once when nothing is translating. Trigger can return the
 * duration, so the next action waits for the move.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

/// <summary>
/// 'TA' means TriggerAction. This serializable class, which inherits from 'TriggerAction', functions as a simple
/// object-oriented system in which the programmer can define events that can be called by TriggerActions, in this
/// case one of the instances is TA_TranslateObj2Obj.
/// </summary>
public class TA_TranslateObj2Obj : TriggerAction
{
    #region Variables (serialized)

    [InspectorTooltip("If 'true': Ignore and 'Objects To Activate'. Instead use 'Trigger Action That Spawns'.")]
    public bool UseSpawnedObjects = false;

    [InspectorTooltip("Drag in here which Trigger Action you want to search through for spawned objects.")]
    [InspectorShowIf("UseSpawnedObjects")]
    public TriggerAction TriggerActionThatSpawns;

    [InspectorHideIf("UseSpawnedObjects")]
    public List<Transform> TransformsToTranslate = new List<Transform>();

    #region Destination

    public bool UseIndex;

    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public Index IndexUsed;

    [InspectorIndent]
    [InspectorShowIf("UseIndex")]
    public List<Transform> TransformsToTranslateTo = new List<Transform>();

    [InspectorIndent]
    [InspectorHideIf("UseIndex")]
    public Transform TransformToTranslateTo;

    #endregion Destination

    public enum MovementType
    {
        Duration,
        Speed
    }
    
    public MovementType MovementSetting;

    [InspectorTooltip("If '0' or less, will teleport")]
    [InspectorIndent]
    [InspectorShowIf("MovementTypeIsDuration")]
    public float Duration = 0f;

    [InspectorIndent]
    [InspectorShowIf("MovementTypeIsSpeed")]
    public float Speed = 0f;

    private bool MovementTypeIsDuration()
    {
        return MovementSetting == MovementType.Duration;
    }

    private bool MovementTypeIsSpeed()
    {
        return MovementSetting == MovementType.Speed;
    }

    public bool TriggerOnCompletion;

    [InspectorName("Trigger")]
    [InspectorShowIf("TriggerOnCompletion")]
    [InspectorIndent]
    public TriggerAbstract TriggerToTrigger;

    [InspectorTooltip("If the target transform is null, the current translation is still stopped.")]
    public bool StopPreviousTranslation = true;

    [InspectorShowIf("MovementTypeIsDuration")]
    [InspectorTooltip("Will wait 'duration' until resolving next TriggerAction.")]
    public bool UseDurationAsDelay = false;
    #endregion variables
    #region Variables (private)

    /// <summary>
    /// Only the translator created by the most recent Translate call is kept, so with several
    /// transforms CancelCurrentTranslation ends just the last one.
    /// </summary>
    private IA_TranslateObj2Obj _currentTranslator;
    #endregion variables

    public override float Trigger()
    {
        // UseSpawnedObjects without a TriggerActionThatSpawns falls back to TransformsToTranslate.
        if (UseSpawnedObjects && TriggerActionThatSpawns != null)
        {
            if (TriggerActionThatSpawns.SpawnedObjects.Count < 1)
            {
                return 0;
            }
            foreach (GameObject triggerable in TriggerActionThatSpawns.SpawnedObjects)
            {
                Translate(triggerable.transform);
            }
        }
        else
        {
            if (TransformsToTranslate.Count > 0)
            {
                foreach (Transform trans in TransformsToTranslate)
                {
                    Translate(trans);
                }
            }
        }

        // The duration is returned only in duration mode, so a duration of 0, which teleports,
        // also gives a delay of 0.
        if (UseDurationAsDelay && MovementTypeIsDuration())
        {
            return Duration;
        }
        return 0;
    }

    private void RemovePreviousTranslater(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        IA_TranslateObj2Obj translator = trans.GetComponent<IA_TranslateObj2Obj>();
        if (translator != null)
        {
            Destroy(translator);
        }
    }

    private void Translate(Transform trans)
    {
        #region Selecting destination

        if (UseIndex)
        {
            // The picked entry overwrites TransformToTranslateTo, so it remains the destination if
            // UseIndex is later switched off.
            TransformToTranslateTo = this.UseListItemUsingIndex(TransformsToTranslateTo, IndexUsed);
        }

        #endregion selecting destination
        if (StopPreviousTranslation)
        {
            RemovePreviousTranslater(trans);
        }
        if (TransformToTranslateTo == null || trans == null)
        {
            // Simply stopping the translation if there is no destination (or nothing to translate).
            return;
        }

        // This is cleared for each transform so that a teleport leaves it null, which the
        // completion branch reads as nothing to wait for.
        _currentTranslator = null;
        if (MovementSetting == MovementType.Duration)
        {
            if (Duration <= 0)
            {
                trans.position = TransformToTranslateTo.position;
            }
            else
            {
                _currentTranslator = trans.gameObject.AddComponent<IA_TranslateObj2Obj>();
                _currentTranslator.SetDestinationAndDuration(TransformToTranslateTo, Duration, false);
            }
        }
        else
        {
            // A speed of 0 or less returns before the completion step, so the transform does not
            // move and no completion trigger fires.
            if (Speed <= 0)
            {
                return;
            }
            _currentTranslator = trans.gameObject.AddComponent<IA_TranslateObj2Obj>();
            _currentTranslator.SetDestinationAndSpeed(TransformToTranslateTo, Speed);
        }

        // Example: two transforms teleported with TriggerOnCompletion set fire TriggerToTrigger
        // twice, once per transform, within the same Trigger call.
        if (TriggerOnCompletion)
        {
            if (_currentTranslator == null)
            {
                // If there is nothing translating, then the TriggerAction we have signed up for needs to be manually fired instantaneously.
                if (TriggerToTrigger != null)
                {
                    TriggerToTrigger.Trigger();
                }
            }
            else
            {
                // When a translator exists, the trigger is passed to it through
                // TriggerOnCompletion instead of being fired here.
                _currentTranslator.TriggerOnCompletion(TriggerToTrigger);
            }
        }
    }

    /// <summary>
    /// Does nothing when the last Translate call made no translator, for example after a teleport
    /// or a zero speed.
    /// </summary>
    public void CancelCurrentTranslation()
    {
        if (_currentTranslator == null)
        {
            return;
        }
        _currentTranslator.EndTranslation();
    }
}
