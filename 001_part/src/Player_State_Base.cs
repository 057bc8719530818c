/*
 * Unity component that runs one player state. It holds the settings the state uses and a list of
 * state elements, and passes Unity's frame, physics, collision and trigger callbacks to those
 * elements while the state is active. SetupState must run first: it stores the shared player data,
 * builds the state utilities around the element list, picks the settings and calls the subclass
 * Setup hooks. EnterState and ExitState toggle the active flag, write the settings into the shared
 * player data and let the utilities notify the elements. Subclasses customise the state through
 * the virtual hooks.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public abstract class Player_State_Base : BaseBehavior
{
	/// <summary>
	/// Each Override flag uses the inspector-set shared instance instead of the default passed to
	/// SetupState. The matching field appears in the inspector only while its flag is set.
	/// </summary>
	public bool OverrideMovementSettings;

	[InspectorShowIf("OverrideMovementSettings")]
	public SharedInstance<Player_Settings_Movement> OverriddenMovementSettings;

	public bool OverrideJumpSettings;

	[InspectorShowIf("OverrideJumpSettings")]
	public SharedInstance<Player_Settings_Jump> OverriddenJumpSettings;

	public bool OverrideAdvancedSettings;

	[InspectorShowIf("OverrideAdvancedSettings")]
	public SharedInstance<Player_Settings_Advanced> OverriddenAdvancedSettings;

	public bool OverrideLookSettings;

	[InspectorShowIf("OverrideLookSettings")]
	public SharedInstance<Player_Settings_Look> OverriddenLookSettings;

	/// <summary>
	/// These placeholders are replaced by the defaults given to SetupState.
	/// </summary>
	private Player_Settings_Movement _defaultMovementSettings = new Player_Settings_Movement();

	private Player_Settings_Jump _defaultJumpSettings = new Player_Settings_Jump();

	private Player_Settings_Advanced _defaultAdvancedSettings = new Player_Settings_Advanced();

	private Player_Settings_Look _defaultLookSettings = new Player_Settings_Look();

	protected Player_Settings_StandardFunctionality _defaultStandFuncSettings = new Player_Settings_StandardFunctionality();

	/// <summary>
	/// ChooseSettings picks these, and they are copied into the shared player data on setup and on
	/// every entry.
	/// </summary>
	private Player_Settings_Movement _currentMovementSettings = new Player_Settings_Movement();

	private Player_Settings_Jump _currentJumpSettings = new Player_Settings_Jump();

	private Player_Settings_Advanced _currentAdvancedSettings = new Player_Settings_Advanced();

	private Player_Settings_Look _currentLookSettings = new Player_Settings_Look();

	[HideInInspector]
	public List<Player_StateElement> CurrentStateElements = new List<Player_StateElement>();

	protected Player_Common _playerCommon;

	protected Player_StateUtilities _stateUtilities;

	/// <summary>
	/// True only between EnterState and ExitState; every Unity callback returns early while it is
	/// false.
	/// </summary>
	private bool _stateActive;

	public void SetupState(Player_Common common, Player_Settings_Movement defaultMove, Player_Settings_Jump defaultJump, Player_Settings_Advanced defaultAdvanced, Player_Settings_Look defaultLook, Player_Settings_StandardFunctionality defaultStandFunc)
	{
		_playerCommon = common;
		// The utilities are created before the null check, so Dispose can still reach them if
		// setup stops early.
		_stateUtilities = new Player_StateUtilities(GetType(), _playerCommon, CurrentStateElements);

		// Without shared player data, setup logs an error and stops, so no settings or elements
		// are set up.
		if (CheckIfCommonIsMissing())
		{
			return;
		}

		_defaultMovementSettings = defaultMove;
		_defaultJumpSettings = defaultJump;
		_defaultAdvancedSettings = defaultAdvanced;
		_defaultLookSettings = defaultLook;
		_defaultStandFuncSettings = defaultStandFunc;

		// Settings are chosen and published before any elements are added, so the subclass hooks
		// see this state's settings; Player_State_Standard relies on this to pick its behaviors.
		// The backup kill transition goes in before the subclass elements, and flags are set last
		// because they refer to elements added earlier.
		ChooseSettings();
		SetCommonSettings();
		SetFundamentalStateElements();
		SetupPlayerBehaviors();
		SetupPlayerTransitions();
		SetupStateElementFlags();
	}

	public void EnterState(Player_State_Base previousState, object passedObject = null)
	{
		_stateActive = true;

		// The settings are written again on entry because another state may have written its own
		// settings into the same shared object.
		SetCommonSettings();

		// Both OnEnter overloads run, the parameterless one first, before any element is notified.
		// This lets subclasses configure elements from the passed object before those elements
		// enter.
		OnEnter();
		OnEnter(passedObject);

		_stateUtilities.TriggerEnterInStateElements(previousState, passedObject);
	}

	public void ExitState(Player_State_Base nextState)
	{
		_stateActive = false;

		// The subclass exit runs first. The utilities then handle elements that carry over into
		// the next state, notify exits, and deal with temporary elements, in that order.
		OnExit();

		_stateUtilities.HandleContinuingStateElements(nextState);
		_stateUtilities.TriggerExitInStateElements(nextState);
		_stateUtilities.HandleTemporaryStateElements();
	}

	protected void SetFundamentalStateElements()
	{
		// Every state gets this transition, whatever its subclass adds.
		_stateUtilities.AddStateElementOfType(typeof(Player_Transition_BackupKillWhenBelowYPosition));
	}

	protected virtual void SetupPlayerBehaviors()
	{
	}

	protected virtual void SetupPlayerTransitions()
	{
	}

	protected virtual void SetupStateElementFlags()
	{
	}

	protected virtual void OnEnter()
	{
	}

	protected virtual void OnEnter(object passedObject)
	{
	}

	protected virtual void OnExit()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnFixedUpdate()
	{
	}

	protected virtual void OnLateUpdate()
	{
	}

	protected virtual void ChooseSettings()
	{
		// With the flag set, the value comes from the shared instance; otherwise the default
		// passed to SetupState is used.
		if (OverrideMovementSettings)
		{
			_currentMovementSettings = OverriddenMovementSettings.Instance;
		}
		else
		{
			_currentMovementSettings = _defaultMovementSettings;
		}

		if (OverrideJumpSettings)
		{
			_currentJumpSettings = OverriddenJumpSettings.Instance;
		}
		else
		{
			_currentJumpSettings = _defaultJumpSettings;
		}

		if (OverrideAdvancedSettings)
		{
			_currentAdvancedSettings = OverriddenAdvancedSettings.Instance;
		}
		else
		{
			_currentAdvancedSettings = _defaultAdvancedSettings;
		}

		if (OverrideLookSettings)
		{
			_currentLookSettings = OverriddenLookSettings.Instance;
		}
		else
		{
			_currentLookSettings = _defaultLookSettings;
		}
	}

	private void SetCommonSettings()
	{
		_playerCommon.PlayerMovementSettings = _currentMovementSettings;
		_playerCommon.PlayerJumpSettings = _currentJumpSettings;
		_playerCommon.PlayerAdvancedSettings = _currentAdvancedSettings;
		_playerCommon.PlayerLookSettings = _currentLookSettings;
	}

	private void Update()
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		// A paused game skips the whole frame for this state. The collision and trigger callbacks
		// below do not check for pause.
		if (MenuManager.GameIsPaused)
		{
			return;
		}

		// Each frame runs the state's own hook first, then the shared per-frame update, then each
		// element in list order, skipping null entries.
		OnUpdate();

		_playerCommon.UpdateCommon();

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.Update();
			}
		}
	}

	private void FixedUpdate()
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		if (MenuManager.GameIsPaused)
		{
			return;
		}

		OnFixedUpdate();

		_playerCommon.FixedUpdateCommon();

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.FixedUpdate();
			}
		}
	}

	private void LateUpdate()
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		if (MenuManager.GameIsPaused)
		{
			return;
		}

		OnLateUpdate();

		_playerCommon.LateUpdateCommon();

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.LateUpdate();
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.CollisionEnter(collision);
			}
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.CollisionExit(collision);
			}
		}
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.TriggerEnter(otherCollider);
			}
		}
	}

	private void OnTriggerStay(Collider otherCollider)
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.TriggerStay(otherCollider);
			}
		}
	}

	private void OnTriggerExit(Collider otherCollider)
	{
		if (CheckIfSomethingIsMissing() || !_stateActive)
		{
			return;
		}

		for (int i = 0; i < CurrentStateElements.Count; i++)
		{
			Player_StateElement playerStateElement = CurrentStateElements[i];

			if (playerStateElement != null)
			{
				playerStateElement.TriggerExit(otherCollider);
			}
		}
	}

	private bool CheckIfSomethingIsMissing()
	{
		// An inactive state reports nothing missing and logs nothing. An active state checks for
		// the shared player data, which logs an error when it is absent.
		if (!_stateActive || !CheckIfCommonIsMissing())
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	private bool CheckIfCommonIsMissing()
	{
		if (_playerCommon == null)
		{
			Debug.LogError("MISSING PlayerCommon in " + gameObject.name);
			return true;
		}
		else
		{
			return false;
		}
	}

	private bool CheckIfStateElementsAreMissing()
	{
		if (CurrentStateElements.Count < 1)
		{
			Debug.LogError("MISSING PlayerStateElement in " + gameObject.name);
			return true;
		}
		else
		{
			return false;
		}
	}

	public void Dispose()
	{
		// Requires SetupState to have run, since that is where the utilities are created.
		_stateUtilities.Dispose();
	}
}
