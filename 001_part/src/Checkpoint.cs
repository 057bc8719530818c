/*
 * Saves the game when the player's trigger collider stays inside this volume and the save checks
 * pass. OnTriggerStay decides on each physics step: a forced flag saves at once. Otherwise this
 * checkpoint's own conditions, its used or multi-use rule and SaveCondition_Base's global check
 * decide whether SaveCheckpoint runs. SaveCheckpoint marks the checkpoint used, registers it on
 * the player and saves everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint : PositionRotationTriggerBox
{
	/// <summary>
	/// When false, OnDrawGizmos draws the trigger volume as a unit wire cube; the connection hall
	/// sets this to true on both of its checkpoints.
	/// </summary>
	public bool UseFixedSavePosition;

	public bool PortableObjectNeedsToBeInsideCheckpoint;

	public List<SaveCondition_Base> SpecificConditions;

	/// <summary>
	/// With MultiUse false, the conditional path saves at most once; with true, it can save again
	/// only while SaveManager.CanMakeCheckpoint holds.
	/// </summary>
	public bool MultiUse = true;

	private bool _hasBeenUsed;

	/// <summary>
	/// The connection hall sets this on its exit checkpoint. The next OnTriggerStay then saves once
	/// with no checks and clears the flag, whichever collider caused the call.
	/// </summary>
	public bool CanSaveRegardlessOfAllConditions { get; set; }

	private void Start()
	{
		SpecialConditions();
		DisableMeshRenderer();
	}

	private void DisableMeshRenderer()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.enabled = false;
		}
	}

	private void SpecialConditions()
	{
		if (PortableObjectNeedsToBeInsideCheckpoint)
		{
			AddPortableObjectCondition();
		}
	}

	private bool CheckpointCanBeUsed
	{
		get
		{
			bool specificConditionsMet = true;
			if (SpecificConditions != null && SpecificConditions.Count > 0)
			{
				// Every entry is checked without stopping at the first failure, so each unmet
				// condition gets logged; null entries count as met, and a null or empty list
				// passes.
				for (int i = 0; i < SpecificConditions.Count; i++)
				{
					if (SpecificConditions[i] != null && !SpecificConditions[i].ConditionIsMet())
					{
						specificConditionsMet = false;
						SaveCondition_Base.ErrorLogWhenConditionsAreNotMet(base.gameObject.name, SpecificConditions[i]);
					}
				}
			}
			if (!specificConditionsMet)
			{
				return false;
			}
			return CanThisCheckpointBeUsed();
		}
	}

	/// <summary>
	/// Example: MultiUse false and already used gives false from then on; MultiUse true and used
	/// follows SaveManager.CanMakeCheckpoint; never used is always true.
	/// </summary>
	private bool CanThisCheckpointBeUsed()
	{
		if (_hasBeenUsed)
		{
			return _hasBeenUsed && MultiUse && SaveManager.CanMakeCheckpoint;
		}
		return true;
	}

	private void OnTriggerStay(Collider c)
	{
		if (!StaticHelperClass.GameHasHadTimeToInitialize)
		{
			return;
		}
		if (CanSaveRegardlessOfAllConditions)
		{
			SaveCheckpointRegardlessOfAllConditions();
			CanSaveRegardlessOfAllConditions = false;
		}
		else if (!SaveManager.CHECKPOINT_SYSTEM_ENABLED)
		{
			if (SaveCondition_Base.LogCheckpointing)
			{
				CustomDebug.Log("Cannot save because checkpoint system has manually been disabled (" + base.gameObject.name + ")", DebugType.Checkpoint, this);
			}
		}
		else if (CheckpointCanBeUsed && c.CompareTag(LayerManager.PLAYER_TRIGGER_TAG))
		{
			// This checkpoint's own checks passed for a player trigger, but
			// SaveCondition_Base.AllConditionsAreMet still decides; when it fails, nothing is
			// saved or marked used.
			SaveCheckpoint(SaveCondition_Base.AllConditionsAreMet());
		}
	}

	private void SaveCheckpoint(bool allConditionsMet)
	{
		if (allConditionsMet)
		{
			_hasBeenUsed = true;
			// Set before SaveAll, so the saved player state already points at this checkpoint.
			Player_Manager.Instance.Common.SavablePlayer.SetCurrentCheckpoint(this);
			if (SaveCondition_Base.LogCheckpointing)
			{
				CustomDebug.Log("Saving checkpoint " + base.gameObject.name, DebugType.Checkpoint, this);
			}
			SaveManager.SaveAll();
		}
	}

	public void SaveCheckpointRegardlessOfAllConditions()
	{
		SaveCheckpoint(allConditionsMet: true);
		CustomDebug.Log("Forcing a checkpoint regardless of all conditions: " + base.gameObject.name, DebugType.Checkpoint, this);
	}

	private void AddPortableObjectCondition()
	{
		// Added as a component on this object and appended, so CheckpointCanBeUsed checks it like
		// any condition assigned in the inspector.
		SaveCondition_PortableShouldBeInsideCheckpoint condition = base.gameObject.AddComponent<SaveCondition_PortableShouldBeInsideCheckpoint>();
		SpecificConditions.Add(condition);
	}

	protected override void OnDrawGizmos()
	{
		if (!UseFixedSavePosition)
		{
			Gizmos.matrix = base.transform.localToWorldMatrix;
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
		}
		else
		{
			base.OnDrawGizmos();
		}
	}
}
