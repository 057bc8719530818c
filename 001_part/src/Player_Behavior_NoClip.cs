/*
 * Free-flight movement. While active, the collider becomes a trigger and the camera root animator
 * is turned off. Each update moves the body by input along its own local axes, rolls it, and lets
 * the scroll wheel tune speeds. The speeds are static, so values set by scrolling carry over to
 * other instances and to later entries into this state.
 */
using UnityEngine;

public class Player_Behavior_NoClip : Player_Behavior_Base {
	#region Move Speed
	public static bool ShowNoClipInstructions = false;
	private static readonly float DefaultMoveSpeed = 5;
	public static float CurrentMoveSpeed = 5;
	/// <summary>
	/// Holding the faster input multiplies the current speed by 5; the slower input, checked only
	/// when faster is not held, halves it.
	/// </summary>
	static float FastMoveSpeedMultiplier = 5;
	static float SlowMoveSpeedMultiplier = .5f;
	#endregion

	#region Rotate Speed
	private static readonly float DefaultRotationSpeed = 15;
	public static float CurrentRotationSpeed = 15;
	#endregion

	#region Scroll Wheel Controls
	private static readonly float ScrollWheelIntervalChanger = .5f;
	#endregion

	#region Master Class Methods
	public Player_Behavior_NoClip (Player_Common common) : base (common) {
	}
	protected override void OnEnter () {
		// As a trigger, the collider still reports overlaps but no longer blocks movement, so the
		// body can pass through geometry.
		_playerCollider.isTrigger = true;
		Player_Manager.Instance.Common.CameraRootAnimator.enabled = false;
	}
	protected override void OnExit () {
		_playerCollider.isTrigger = false;
		Player_Manager.Instance.Common.CameraRootAnimator.enabled = true;
	}
	#endregion

	#region Update Methods
	protected override void OnUpdate () {
		SetMovementSpeed ();
		TranslatePlayer ();
		DutchRotateCamera ();
	}
	#endregion

	#region Translation Methods
	private void TranslatePlayer () {
		Vector3 translation = GetInput ();
		// Input is in body space, so forward follows the body's facing and up follows its roll.
		translation = _playerCommon.PlayerBodyTransform.TransformDirection (translation);
		_playerCommon.PlayerBodyTransform.position += translation;
	}
	private Vector3 GetInput () {
		Vector3 inputVector3;
		inputVector3 = new Vector3 ();
		Vector2 moveVector = Player_Manager.Instance.Common.PlayerInput.GetMovementVector ();
		inputVector3.x = moveVector.x;
		inputVector3.z = moveVector.y;
		// The down and up inputs cancel each other out when both are held.
		inputVector3.y = -Player_Manager.Instance.Common.PlayerInput.GetNoClipMoveDown () + Player_Manager.Instance.Common.PlayerInput.GetNoClipMoveUp ();
		float movementSpeed = CurrentMoveSpeed;
		if (Player_Manager.Instance.Common.PlayerInput.GetNoClipMoveFaster () == true) {
			movementSpeed *= FastMoveSpeedMultiplier;
		} else if (Player_Manager.Instance.Common.PlayerInput.GetNoClipMoveSlower () == true) {
			movementSpeed *= SlowMoveSpeedMultiplier;
		}
		// At the default speed of 5 with faster held, full forward input moves 25 units per
		// second.
		return movementSpeed * inputVector3 * Time.deltaTime;
	}
	#endregion

	#region Rotation Methods
	private void DutchRotateCamera () {
		Vector3 rotationVector3 = new Vector3 (0, 0, 
						-Player_Manager.Instance.Common.PlayerInput.GetNoClipRotateZPositive () + Player_Manager.Instance.Common.PlayerInput.GetNoClipRotateZNegative ());		// Only controls rolling, not pitch or yaw
		Player_Manager.Instance.Common.PlayerBodyTransform.transform.Rotate (rotationVector3 * Time.deltaTime * CurrentRotationSpeed);
	}
	#endregion

	#region Move Speed Control
	private void SetMovementSpeed () {
		float currentScroll = Input.GetAxis ("Mouse ScrollWheel");
		// With Left Control held, the wheel adjusts rotation speed instead of move speed.
		if (Input.GetKey (KeyCode.LeftControl) == true) {
			if (currentScroll > 0) {
				CurrentRotationSpeed += ScrollWheelIntervalChanger;
			} else if (currentScroll < 0) {
				// Each frame of downward scroll subtracts 0.5, but never below 0.5, so the speed
				// can't reach zero: from 0.5 it stays at 0.5.
				CurrentRotationSpeed = Mathf.Max (CurrentRotationSpeed - ScrollWheelIntervalChanger, ScrollWheelIntervalChanger);
			} else if (Input.GetMouseButtonDown (2)) {
				CurrentRotationSpeed = DefaultRotationSpeed;
			}
		} else {
			if (currentScroll > 0) {
				CurrentMoveSpeed += ScrollWheelIntervalChanger;
			} else if (currentScroll < 0) {
				CurrentMoveSpeed = Mathf.Max(CurrentMoveSpeed - ScrollWheelIntervalChanger, ScrollWheelIntervalChanger);
			} else if (Input.GetMouseButtonDown (2)) {
				CurrentMoveSpeed = DefaultMoveSpeed;
			}
		}
	}
	#endregion

	protected override StateElementType GetStateElementType () {
		return StateElementType.Misc;
	}
}
