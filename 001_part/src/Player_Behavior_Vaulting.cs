/*
 * Runs a vault. Entering takes either a Collision or a VaultData, finds the top edge point and a
 * target half a body height above it, and saves the current camera and body rotations. It then
 * zeroes velocity, turns root motion off and fires the Vault animation. Each late update blends
 * the camera back to facing straight ahead and turns the body toward the target. When
 * MecanimEvents reports that the Vault state has ended, it unsubscribes, restores root motion,
 * moves the body under the camera and raises DoneVaulting.
 */
using UnityEngine;

public class Player_Behavior_Vaulting : Player_Behavior_Base {
	#region Public Classes
	/// <summary>
	/// Lets callers pass an edge point directly instead of a Collision; only EdgeTopPosition is
	/// read on entry.
	/// </summary>
	public class VaultData {
		public Vector3 EdgeTopPosition;
		public Vector3 TargetEnd;
	}
	#endregion

	#region Vaulting variables
	private readonly string START_VAULT_ANIMATION = "Vault";
	protected Collision _collision;
	protected Vector3 _edgeTopPosition;
	protected Vector3 _targetEnd;
	protected VaultData Data;
	#endregion

	#region Vars used for gliding body to vault-target
	private Quaternion _localCameraRotationOnVaultStart;
	private Quaternion _bodyRotationOnVaultStart;
	private Quaternion _bodyRotationTarget;
	private float _smoothVelocityRef;
	private float _timeSinceBeginningOfAnimation;
	private float TIME_UNTIL_FACING_FORWARD = .1f;
	#endregion

	#region Events
	public delegate void VoidDelegate ();
	public static event VoidDelegate DoneVaulting;
	public static event VoidDelegate OnVaultingUpdate;
	#endregion

	#region Default camera position
	/// <summary>
	/// The camera parent's local offset is restored to this after a vault, and ResetBodyToCamera
	/// places the body this far below the camera parent.
	/// </summary>
	protected Vector3 defaultCameraLocalPosition = new Vector3 (0, 0.68f, 0);
	#endregion

	#region Master Class Methods
	public Player_Behavior_Vaulting (Player_Common common) : base (common) {
	}
	protected override StateElementType GetStateElementType () {
		return StateElementType.Airborne;
	}
	protected override void OnUpdate () {
	}
	protected override void OnLateUpdate () {
		StereoFix.LookFix.MarkVaulting ();
		AlignBodyAndCamera ();
		if (OnVaultingUpdate != null) {
			OnVaultingUpdate ();
		}
	}
	#endregion

	#region Body Alignment
	protected void AlignBodyAndCamera () {
		_timeSinceBeginningOfAnimation += Time.deltaTime;
		// Evaluated from 0 each frame with the whole elapsed time as the step, so t rises toward 1
		// as time passes, with TIME_UNTIL_FACING_FORWARD as the smoothing time.
		float t = Mathf.SmoothDamp (0, 1, ref _smoothVelocityRef, TIME_UNTIL_FACING_FORWARD, Mathf.Infinity, _timeSinceBeginningOfAnimation);
		StereoFix.LookFix.SetLocalRotation (_playerCameraTransform, Quaternion.Lerp (_localCameraRotationOnVaultStart, Quaternion.identity, t));
		_playerBodyTransform.rotation = Quaternion.Lerp (_bodyRotationOnVaultStart, _bodyRotationTarget, t);
	}
	#endregion

	#region Set up for vaulting
	protected override void OnEnter (object actionObject) {
		if (_playerCommon.IsObjectOfType (actionObject, typeof (Collision))) {
			_collision = actionObject as Collision;
			CalculateEdgeTopPosition (_collision);
		} else {
			Data = actionObject as VaultData;
			_edgeTopPosition = Data.EdgeTopPosition;
		}
		// The target sits half of the body's local y scale above the edge point.
		_targetEnd = _edgeTopPosition + _playerBodyTransform.up * _playerBodyTransform.localScale.y * .5f;
		SaveCurrentPlayerTransformValues ();
		SetupAndStartAnimation ();
	}
	protected void CalculateEdgeTopPosition (Collision collision) {
		Transform hitTransform = _collision.collider.transform;
		Vector3 forward = hitTransform.forward;
		// Half the hit object's world y scale up from its centre gives the centre of its top face.
		_edgeTopPosition = hitTransform.position + hitTransform.up * hitTransform.lossyScale.y * .5f;
		// Adds the player's offset along the hit object's right axis, so the edge point lines up
		// with where the player meets the object rather than with its middle.
		Vector3 dist = Vector3.Project (_playerBodyTransform.position - hitTransform.position, hitTransform.right);
		_edgeTopPosition = _edgeTopPosition + dist;
	}
	protected void SaveCurrentPlayerTransformValues () {
		_localCameraRotationOnVaultStart = StereoFix.LookFix.GetLocalRotation (_playerCameraTransform);
		_bodyRotationOnVaultStart = _playerBodyTransform.rotation;
		// Projected onto the body's plane, so the body only turns and does not tilt toward a
		// higher edge.
		_bodyRotationTarget = Quaternion.LookRotation (Vector3.ProjectOnPlane (_targetEnd - _playerBodyTransform.position, _playerBodyTransform.up));
	}
	protected void SetupAndStartAnimation () {
		_smoothVelocityRef = 0;
		_timeSinceBeginningOfAnimation = 0;
		// Player height relative to the edge, clamped to -1..1 for the blend: a player 0.3 below
		// the edge gives -0.3, and one 2 below gives -1.
		float vaultBlend = _playerBodyTransform.position.y - _edgeTopPosition.y;
		vaultBlend = Mathf.Clamp (vaultBlend, -1, 1);
		// Subscribed for each vault and removed only when the Vault state ends.
		MecanimEvents.OnStateEnded += VaultEnded;
		_playerRigidbody.velocity = Vector3.zero;
		_playerAnimator.applyRootMotion = false;

		_playerAnimator.SetFloat ("VaultBlend", vaultBlend);
		_playerAnimator.SetTrigger (START_VAULT_ANIMATION);
	}
	protected void VaultEnded (AnimatorStateInfo info) {
		// Any other ending state leaves the subscription in place.
		if (info.IsName ("Vault")) {
			MecanimEvents.OnStateEnded -= VaultEnded;
			_playerAnimator.applyRootMotion = true;
			_playerAnimator.SetBool (START_VAULT_ANIMATION, false);
			ResetBodyToCamera ();
			if (DoneVaulting != null) {
				DoneVaulting ();
			}
		} else {
			MonoBehaviour.print ("Ended state, but not Vault");
		}
	}
	private void ResetBodyToCamera () {
		_playerBodyTransform.position = _playerCameraParent.position - defaultCameraLocalPosition;
		_playerCameraParent.localPosition = defaultCameraLocalPosition;
	}
	protected override void OnExit () {
	}
	#endregion
}
