/*
 * Runs a respawn in two steps. Entering raises OnDying, detaches portables, stops camera shake,
 * disables the player collider and reloads the scene through SaveManager. Updates then wait
 * PLAYER_RESPAWN_DELAY after that reload before reloading the player once, fading the screen in,
 * showing the game GUI, raising DoneRespawning and re-enabling the collider. Exit resets external
 * speed, look and gravity modifiers, zeroes velocity and clears the flags.
 */
using UnityEngine;
using UnityEngine.Video;

public class Player_Behavior_Respawn : Player_Behavior_Base {
	#region Public Events
	public delegate void VoidDelegate ();
	public static event VoidDelegate DoneRespawning;

	public delegate void DyingDelegate();
	public static event DyingDelegate OnDying;
	#endregion

	#region Private Bools
	private bool _sceneObjectsHaveBeenReloaded;
	private bool _playerHasBeenReloaded;
	#endregion

	#region Respawn Delay
	private const float PLAYER_RESPAWN_DELAY = .1f;
	private float _respawnDelayTimer;
	#endregion

	#region MasterClass
	public Player_Behavior_Respawn (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}
	protected override void OnEnter (object passedObject) {
		ResetReloadingTimer ();
		ReloadSceneObjects ();
	}
	protected override void OnUpdate () {
		// The two flags make the player reload run once per entry; later updates do nothing until
		// OnExit or OnEnter clears them.
		if (_sceneObjectsHaveBeenReloaded == true && _playerHasBeenReloaded == false) {
			_respawnDelayTimer += Time.deltaTime;
			// The delay timer only runs after OnEnter has set the scene-reload flag.
			if (_respawnDelayTimer >= PLAYER_RESPAWN_DELAY) {
				RespawnPlayerAfterDelay (); 
			}
		}
	}
	#endregion

	#region Private Methods
	private void ReloadSceneObjects () {
		if (OnDying != null) {
			OnDying.Invoke();
		}
		PortableObject.DetachAllPortables ();
		CameraShakeSettings.StopCameraShake (null);
		// true means respawning, so this disables the collider until RespawnPlayerAfterDelay
		// re-enables it.
		TogglePlayerCollider (true);
		SaveManager.ReloadScene ();
		StaticHelperClass.InvokeGarbageCollector ();
		_sceneObjectsHaveBeenReloaded = true;
	}
	private void RespawnPlayerAfterDelay () {
		// Set first so the update check stops calling this method.
		_playerHasBeenReloaded = true;
		SaveManager.ReloadPlayer ();
		ScreenFade screen = _playerCommon.MenuManager.ScreenFade;
		if (screen != null) {
			screen.Fade (_playerCommon.PlayerAdvancedSettings.RespawnFadeInSettings);
		}
		GameplayGUIManager.Instance.HideGameGUI (false);
		if (DoneRespawning != null) {
			DoneRespawning ();
		}
		_playerCommon.ResetTimeSinceLastGroundedToPreventCameraBumpOnReload ();
		TogglePlayerCollider (false);
	}
	#endregion

	#region Exit Methods
	protected override void OnExit () {
		_playerCommon.ResetExternalSpeedModifiers ();
		_playerCommon.ResetExternalLookModifiers ();
		_playerCommon.ResetExternalGravityModifiers ();
		_playerCommon.PlayerRigidbody.velocity = Vector3.zero;
		ResetReloadingTimer ();
	}
	private void ResetReloadingTimer () {
		_respawnDelayTimer = 0;
		_sceneObjectsHaveBeenReloaded = false;
		_playerHasBeenReloaded = false;
	}
	#endregion

	#region Collider
	private void TogglePlayerCollider (bool isCurrentlyRespawning) {
		if (isCurrentlyRespawning == true) {
			Player_Manager.Instance.Common.PlayerCollider.enabled = false;
		} else {
			Player_Manager.Instance.Common.PlayerCollider.enabled = true;
		}
	}
	#endregion
}
