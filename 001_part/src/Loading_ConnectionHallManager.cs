/*
 * Runs a connection hall that carries the player between scenes. Update drives a small state
 * machine: while idle, it opens the entry door and starts loading the next scene once the player
 * nears the entry checkpoint. InitializeActivationOfNextScene waits for a settled player and a
 * finished load. It then parents the player body to this DontDestroyOnLoad hall, moves the hall
 * far away and activates the scene. When the loader reports activation, the hall snaps to the
 * anchor in the new scene and force-saves, then opens the exit door as the player approaches.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading_ConnectionHallManager : MonoBehaviour, ISavable
{
	/// <summary>
	/// IdleWaiting changes to HasStartedLoadingNextScene when the player nears the entry
	/// checkpoint, then to NextSceneFullyActivated after the new scene activates; in NotActive,
	/// Update does nothing.
	/// </summary>
	public enum ConnectionHallLoadingState
	{
		IdleWaiting,
		HasStartedLoadingNextScene,
		NextSceneFullyActivated,
		NotActive
	}

	[Header("Entry door")]
	public Checkpoint Checkpoint;

	public TriggerCall OpenEntryDoorTriggerCall;

	[Header("Exit door")]
	public Animator ExitDoorAnimator;

	public TriggerCall OpenExitDoorTriggerCall;

	public Checkpoint ExitDoorCheckpoint;

	private Loading_RootManager _loadingRootManager;

	[Header("Misc")]
	public ConnectionHallLoadingState _loadingState;

	/// <summary>
	/// The far position that the hall and the player parented to it occupy between the teleport and
	/// the snap.
	/// </summary>
	private readonly Vector3 _moveAwayPosition = new Vector3(1000f, 1000f, 1000f);

	public const string CLOSED_STATE_NAME = "Anim_connection_door_closing";

	public const string OPEN_EXIT_DOOR_TRIGGER_NAME = "OpenDoor";

	private const float OPEN_EXIT_DOOR_DISTANCE = 7f;

	/// <summary>
	/// Distance in world units from the entry Checkpoint within which IdleWaiting starts loading;
	/// the exit door uses a fixed 7.
	/// </summary>
	public float BeginLoadingNextSceneDistance = 20f;

	private bool _entryDoorHasBeenOpened;

	private bool _exitDoorHasBeenOpened;

	private System.Collections.Generic.List<bool> _previousToggleStates;

	public static event Loading_AsyncSceneLoader.SceneLoadedAsync OnBeforeTeleport;
	public static event Loading_AsyncSceneLoader.SceneLoadedAsync OnAfterTeleport;

	public static event Loading_AsyncSceneLoader.SceneLoadedAsync OnBeforeActivatingNextScene;
	public static event Loading_AsyncSceneLoader.SceneLoadedAsync OnAfterActivatingNextScene;

	/// <summary>
	/// True from InitializeActivationOfNextScene until SnapToAnchorInNewScene finishes.
	/// </summary>
	public static bool CURRENTLY_PERFORMING_CONNECTION_HALL_LOADING;

	private void OnEnable()
	{
		Loading_AsyncSceneLoader.OnSceneHasBeenActivated += NextSceneHasBeenActivated;
		GameplayChanger.OnLoadingSceneManuallyFromList += DestroyMe;

		// Hooks the shadow map cache onto this class's own events: light caching stops before the
		// teleport and resumes after the new scene is activated and snapped.
		OnBeforeTeleport += CachedShadowMap.Runtime.ShadowMapCacheSystem.Instance.DoNotCacheLights;
		OnAfterActivatingNextScene += CachedShadowMap.Runtime.ShadowMapCacheSystem.Instance.AllowingCachingAgain;
	}

	private void OnDisable()
	{
		Loading_AsyncSceneLoader.OnSceneHasBeenActivated -= NextSceneHasBeenActivated;
		GameplayChanger.OnLoadingSceneManuallyFromList -= DestroyMe;

		OnBeforeTeleport -= CachedShadowMap.Runtime.ShadowMapCacheSystem.Instance.DoNotCacheLights;
		OnAfterActivatingNextScene -= CachedShadowMap.Runtime.ShadowMapCacheSystem.Instance.AllowingCachingAgain;
	}

	private void InitializeSaveManager()
	{
		SaveManager.FindInstance();
		// With no SaveManager in the scene, a fresh one is built, given data containers for all
		// savables and saved at once.
		if (Object.FindObjectOfType<SaveManager>() == null)
		{
			CustomDebug.Log("ERROR. No SaveManager baked into scene " + SceneManager.GetActiveScene().name + ". Creating one now.", DebugType.GameSaving, this);
			CreateSaveManagerForScene();
		}
	}

	private void Start()
	{
		InitializeSaveManager();
		InitializeObjects();
		// Kept across scene loads so the hall, and the player later parented to it, survive the
		// activation.
		StaticHelperClass.SetDontDestroyOnLoad(base.gameObject);
	}

	public static void ToggleGameObjectsInDex(ToggleGameObjectsInDexBeforeStart toggler, bool enable)
	{
		if (toggler != null)
		{
			CustomDebug.Log($"ToggleGameObjectsInDex: {enable} - in scene {SceneManager.GetActiveScene().name}", DebugType.Building, null);
			if (enable)
			{
				toggler.ActivateAllGameObjects();
			}
			else
			{
				toggler.RestoreAllGameObjectsToOriginalState();
			}
		}
	}

	public void CreateSaveManagerForScene()
	{
		SaveManager saveManager = Object.FindObjectOfType<SaveManager>();
		if (saveManager != null)
		{
			// Destroyed immediately so the old manager is not found again later in this frame.
			Object.DestroyImmediate(saveManager.gameObject);
			Debug.Log("Destroying existing save manager in " + SceneManager.GetActiveScene().name);
		}
		GameObject saveManagerObject = new GameObject("_SaveManager_" + SceneManager.GetActiveScene().name);
		saveManager = saveManagerObject.AddComponent<SaveManager>();
		CustomDebug.Log(saveManagerObject.name + " created", DebugType.SceneLoading, saveManagerObject);
		saveManager.CreateDataContainersForAllSavables();
		SaveManager.SaveAll();
	}

	private void InitializeObjects()
	{
		_loadingRootManager = Player_Manager.Instance.Common.LoadingRootManager;
		if (_loadingRootManager == null)
		{
			CustomDebug.LogError("Error. Could not find root manager to load next scene!", DebugType.GameSaving, this);
		}
		if (Checkpoint == null)
		{
			CustomDebug.LogError("Error! Need to assign a checkpoint!", DebugType.GameSaving, this);
		}
		else if (!Checkpoint.UseFixedSavePosition)
		{
			Checkpoint.UseFixedSavePosition = true;
		}
		// The exit checkpoint also gets the force flag, so its first trigger after initialization
		// saves with no checks.
		if (ExitDoorCheckpoint != null)
		{
			ExitDoorCheckpoint.UseFixedSavePosition = true;
			ExitDoorCheckpoint.CanSaveRegardlessOfAllConditions = true;
		}
	}

	public void InitializeActivationOfNextScene()
	{
		CURRENTLY_PERFORMING_CONNECTION_HALL_LOADING = true;
		StartCoroutine(GetReadyToPerformSceneActivation());
	}

	private void OpenTheEntryDoor()
	{
		if (!_entryDoorHasBeenOpened)
		{
			OpenEntryDoorTriggerCall.Trigger(false);
			_entryDoorHasBeenOpened = true;
		}
	}

	private void OpenTheExitDoor()
	{
		// Opens once, only after activation and only within 7 units of the exit door animator; the
		// bool is set only if it is not already true.
		if (ExitDoorAnimator != null && OpenExitDoorTriggerCall != null && StaticHelperClass.CalculateDistance(Player_Manager.Instance.Common.PlayerBodyTransform.position, ExitDoorAnimator.transform.position) <= OPEN_EXIT_DOOR_DISTANCE && !_exitDoorHasBeenOpened)
		{
			OpenExitDoorTriggerCall.Trigger(false);
			if (!ExitDoorAnimator.GetBool(OPEN_EXIT_DOOR_TRIGGER_NAME))
			{
				ExitDoorAnimator.SetBool(OPEN_EXIT_DOOR_TRIGGER_NAME, value: true);
			}
			_exitDoorHasBeenOpened = true;
		}
	}

	public void SetNotActiveState()
	{
		_loadingState = ConnectionHallLoadingState.NotActive;
	}

	public void SetIdleWaitingState()
	{
		_loadingState = ConnectionHallLoadingState.IdleWaiting;
	}

	private void Update()
	{
		switch (_loadingState)
		{
		case ConnectionHallLoadingState.IdleWaiting:
			InitiateLoadingOfNextScene();
			break;
		case ConnectionHallLoadingState.NextSceneFullyActivated:
			OpenTheExitDoor();
			break;
		}
	}

	private void InitiateLoadingOfNextScene()
	{
		OpenTheEntryDoor();
		// Example: with the default of 20, standing 18 units from the entry checkpoint starts
		// loading; until then, each frame only tries the entry door, which opens once.
		if (_loadingRootManager != null && StaticHelperClass.CalculateDistance(Player_Manager.Instance.Common.PlayerBodyTransform.position, Checkpoint.transform.position) <= BeginLoadingNextSceneDistance)
		{
			_loadingState = ConnectionHallLoadingState.HasStartedLoadingNextScene;
			CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingBegin);
			_loadingRootManager.LoadNextScene();
		}
	}

	private IEnumerator GetReadyToPerformSceneActivation()
	{
		// Waits while the player is vaulting, airborne or in no-clip, then waits for the load to
		// reach 0.9.
		while (Player_Manager.Instance.CurrentState is Player_State_Vaulting || Player_Manager.Instance.CurrentState is Player_State_Airborne || Player_Manager.Instance.CurrentState is Player_State_NoClip)
		{
			yield return null;
		}
		while (!_loadingRootManager.SceneLoader.SceneLoaded90Percent)
		{
			yield return null;
		}
		yield return null;
		yield return null;
		StaticHelperClass.InvokeGarbageCollector();
		yield return null;
		yield return null;
		PerformSceneActivation();
	}

	private void PerformSceneActivation()
	{
		// The last scene in the sequence returns to the title screen and skips the teleport.
		if (_loadingRootManager.LastSceneInSequence)
		{
			GameplayChanger.GoToTitleScreen();
			return;
		}
		Player_Manager.Instance.SetState(typeof(Player_State_Standard));
		StaticHelperClass.SetDontDestroyOnLoad(base.gameObject);
		// Parenting the player body to the hall makes both the move below and the later snap carry
		// the player with it.
		Player_Manager.Instance.Common.PlayerBodyTransform.parent = base.transform;

		OnBeforeTeleport?.Invoke("");
		// MOVE CONNECTION HALL AWAY
		base.transform.position = _moveAwayPosition;

		ActivateNextScene();

		OnAfterTeleport?.Invoke("");
	}

	private void NextSceneHasBeenActivated(string scene)
	{
		if (_loadingState == ConnectionHallLoadingState.HasStartedLoadingNextScene)
		{
			// Only a load started by this hall is accepted; other activations leave the state
			// unchanged.
			_loadingState = ConnectionHallLoadingState.NextSceneFullyActivated;
			SnapToAnchorInNewScene();
		}
	}

	public void SnapToAnchorInNewScene()
	{
		Loading_ConnectionHallAnchor anchor = Object.FindObjectOfType<Loading_ConnectionHallAnchor>();
		if (anchor == null)
		{
			Debug.LogError("ERROR. Needs to have Loading_ConnectionHallAnchor in next scene to snap ConnectionHall properly", this);
		}
		else
		{
			anchor.SnapToAnchor(base.transform);
		}

		// After the snap, the player is kept across loads, the entry checkpoint is force-saved in
		// the new scene, and the kill height is recomputed from that scene's killzones.
		Player_Manager.Instance.SetPlayerToDontDestroyOnLoad();
		Checkpoint.SaveCheckpointRegardlessOfAllConditions();
		Killzone.FindLowestKillzoneYPosition();

		if (OnAfterActivatingNextScene != null)
		{
			OnAfterActivatingNextScene("");
		}

		CURRENTLY_PERFORMING_CONNECTION_HALL_LOADING = false;
	}

	public void ActivateNextScene()
	{
		if (_loadingRootManager != null)
		{
			if (Loading_ConnectionHallManager.OnBeforeActivatingNextScene != null)
			{
				Loading_ConnectionHallManager.OnBeforeActivatingNextScene("");
			}
			// OnBeforeActivatingNextScene fires even when the sequence ends; activation is
			// attempted only once the load has reached 0.9, and otherwise nothing happens.
			if (_loadingRootManager.LastSceneInSequence)
			{
				GameplayChanger.GoToTitleScreen();
			}
			else if (_loadingRootManager.SceneLoader.SceneLoaded90Percent)
			{
				_loadingRootManager.ActivateNextScene();
			}
		}
	}

	private void DestroyMe()
	{
		Object.Destroy(base.gameObject);
	}

	public void Save(SaveData save)
	{
	}

	public void Reload(SaveData save)
	{
	}
}
