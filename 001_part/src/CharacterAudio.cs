/*
 * Plays the character's FMOD sounds and switches room-zone audio on and off as the player moves.
 * Update tests the player collider's bounds against every registered AudioRoomZone each frame and
 * passes the overlap result to that zone. The nested PlayAudioClass holds the sound logic: Awake
 * gives it the owning component, and OnEnable and OnDisable attach and detach its handlers on
 * static gameplay and camera-shake events. Each handler creates an event instance from a path
 * stored on this component, sets parameters, starts it and releases it.
 */
using FMODUnity;
using FMOD.Studio;
using UnityEngine;

public class CharacterAudio : MonoBehaviour
{
	/// <summary>
	/// Sound handler object; it reads the event paths below through its reference back to this
	/// component.
	/// </summary>
	public PlayAudioClass MyAudioClass = new PlayAudioClass();

	[EventRef] public string FootEvent;
	[EventRef] public string JumpEvent;
	[EventRef] public string LandEvent;

	[EventRef] public string RespawnEvent;
	[EventRef] public string ShadowSinkingEvent;
	[EventRef] public string PlayerFallEvent;

	public GameObject PlayerObject;
	private Collider _playerCollider;
	


    #region Unity Callbacks

    private void Awake()
	{
		MyAudioClass.Initialize(this);
		
		// The collider's bounds are used every frame by CheckIfIntersectingRoomZone, so
		// PlayerObject must have one.
		_playerCollider = PlayerObject.GetComponent<Collider>();
		if (_playerCollider == null)
		{
			Debug.LogError("ERROR. Need to have link to player object!", this);
		}
	}

	/// <summary>
	/// Subscriptions are made on enable and removed on disable, so a disabled or destroyed
	/// character receives no events.
	/// </summary>
	private void OnEnable()
	{
		MyAudioClass.EnableMe();
	}

	private void OnDisable()
	{
		MyAudioClass.DisableMe();
	}
	
	private void Update()
	{
		// Every zone is re-evaluated each frame, so a zone is told both when the player enters it
		// and when the player leaves it.
		for (int i = 0; i < AudioRoomZone.AllAudioRoomZones.Count; i++)
		{
			CheckIfIntersectingRoomZone(AudioRoomZone.AllAudioRoomZones[i]);
		}
	}

	private void CheckIfIntersectingRoomZone(AudioRoomZone audioRoomZone)
	{
		if (audioRoomZone == null || audioRoomZone.MyCollider == null){ return; }
		// Bounds.Intersects compares axis-aligned boxes, so a rotated zone collider is tested
		// against its enclosing axis-aligned box.
		var hasIntersectedRoomZone = _playerCollider.bounds.Intersects(audioRoomZone.MyCollider.bounds);
		audioRoomZone.ToggleAudio(hasIntersectedRoomZone);
	}

    #endregion

    /// <summary>
    /// Owns the sound handlers and the one event instance kept alive for camera shake.
    /// </summary>
    public class PlayAudioClass
	{
		private CharacterAudio _characterAudioParent;
		private Transform _transform;
		private EventInstance _screenShakeEventInstance;

		/// <summary>
		/// Must run before EnableMe, because the handlers read event paths through the parent
		/// reference.
		/// </summary>
		public void Initialize(CharacterAudio ca)
		{
			_characterAudioParent = ca;
			_transform = ca.transform;
		}

		public void EnableMe()
		{
			Player_Behavior_StandardJump.OnPlayerJump += Jump;
			Player_Transition_AirToGround.OnPlayerLand += Land;
			Player_Transition_PickUpObject.OnPortablePickup += PlayPickupSound;
			Player_Transition_DropObject.OnPortablePutDown += PlayDropObjectSound;
			
			Player_Behavior_Respawn.OnDying += Respawn;

			CameraShakeSettings.ShakeCameraEvent += StartScreenShake;
			CameraShakeSettings.StopCameraEvent += StopScreenShake;
		}

		/// <summary>
		/// Mirrors EnableMe line by line; a handler added to one list must also be added to the
		/// other, or it stays subscribed after disable.
		/// </summary>
		public void DisableMe()
		{
			Player_Behavior_StandardJump.OnPlayerJump -= Jump;
			Player_Transition_AirToGround.OnPlayerLand -= Land;
			Player_Transition_PickUpObject.OnPortablePickup -= PlayPickupSound;
			Player_Transition_DropObject.OnPortablePutDown -= PlayDropObjectSound;
			
			Player_Behavior_Respawn.OnDying -= Respawn;
			
			CameraShakeSettings.ShakeCameraEvent -= StartScreenShake;
			CameraShakeSettings.StopCameraEvent -= StopScreenShake;
		}

		public void FootStep()
		{
			var footStepEvent = RuntimeManager.CreateInstance(_characterAudioParent.FootEvent);
			// The player's current speed is read at the moment the step plays, not averaged.
			footStepEvent.setParameterValue("POVSpeed", Player_Manager.Instance.Common.PlayerRigidbody.velocity.magnitude);
			PlaySurfaceDependentSound(footStepEvent);
		}


		/// <summary>
		/// For testing purposes
		/// </summary>
		public void PlaySound(string path)
		{
			var eventInstance = RuntimeManager.CreateInstance(path);
			eventInstance.start();
			// Releasing right after start lets FMOD free the instance once it has finished
			// playing; no 3D position is set here.
			eventInstance.release();
		}
		
		/// <summary>
		/// Sets a float parameter "Surface" that is 0 or less if not on a surface material
		/// </summary>
		private void PlaySurfaceDependentSound(EventInstance eventInstance)
		{
			// The surface index is a static value read when the sound plays, so it reflects the
			// last surface check made.
			eventInstance.setParameterValue("Surface", SurfaceChecker.SURFACE_INDEX);
			eventInstance.start();
			eventInstance.release();
		}

		private void Jump()
		{
			var jumpEvent = RuntimeManager.CreateInstance(_characterAudioParent.JumpEvent);
			PlaySurfaceDependentSound(jumpEvent);
		}

		private void Land(float impact)
		{
			// Negative impacts play nothing; zero and above play the landing sound with the impact
			// as its vertical-speed parameter.
			if (impact < 0f) {return;} //Similar to impact => return
			var landEvent = RuntimeManager.CreateInstance(_characterAudioParent.LandEvent);
			landEvent.setParameterValue("Pov_VerticalSpeed", impact);
			PlaySurfaceDependentSound(landEvent);
		}

		private void Respawn()
		{
			PlaySound(_characterAudioParent.RespawnEvent);
		}

		private void ShadowSinking(float duration)
		{
			PlaySound(_characterAudioParent.ShadowSinkingEvent);
		}
		
		private void PlayPickupSound()
		{
			RuntimeManager.PlayOneShot("event:/Character/PickUpLamp", Player_Manager.Instance.Common.PlayerBodyTransform.position);
		}

		private void PlayDropObjectSound()
		{
			RuntimeManager.PlayOneShot("event:/Character/PickDownLamp", Player_Manager.Instance.Common.PlayerBodyTransform.position);
		}

		private void StartScreenShake(CameraShakeSettings cameraShake)
		{
			_screenShakeEventInstance = RuntimeManager.CreateInstance("event:/Character/CameraShake_1");
			
			// With no settings the length is 1, so the Duration parameter becomes 1.5; a
			// ShakeAmount of 2 gives 3.
			var screenShakeLength = cameraShake != null ? cameraShake.ShakeAmount : 1f;
			screenShakeLength *= 1.5f; // Rough estimate, since the sound will loop inside the FMOD event
			_screenShakeEventInstance.setParameterValue("Duration", screenShakeLength);
			
			_screenShakeEventInstance.start();
			// The handle is kept after release so StopScreenShake can still stop it while FMOD
			// holds the instance; a new shake overwrites the handle, so only the latest one can be
			// stopped here.
			_screenShakeEventInstance.release();
		}
		
		private void StopScreenShake(CameraShakeSettings cameraShake)
		{
			// After a released instance finishes, its handle is no longer valid, and the early
			// return skips stopping it.
			if (_screenShakeEventInstance.isValid() == false){ return; }
			_screenShakeEventInstance.stop(STOP_MODE.IMMEDIATE);
		}
	}
}
