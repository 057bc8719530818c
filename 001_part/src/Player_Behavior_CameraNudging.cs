/*
 * Turns the player's body and camera toward a look target over a set time, then switches the
 * player back to the standard state. OnEnter records the start rotations and works out the target
 * rotations. Each OnUpdate blends between them along a curve. OnExit restores look speed and fires
 * the completion trigger. The target, curve, duration and trigger are public fields that must be
 * set before the element is entered.
 */
using UnityEngine;

public class Player_Behavior_CameraNudging : Player_Behavior_Base
{
	public TriggerCall OnCompleteTrigger;

	public Transform LookTarget;

	public AnimationCurve RotationSpeedCurve;

	public float RotationDuration;

	private Quaternion _startRotationCam;

	private Quaternion _startRotationBody;

	private Quaternion _targetRotationCam;

	private Quaternion _targetRotationBody;

	private float _rotationTime;

	public Player_Behavior_CameraNudging(Player_Common common = null)
		: base(common)
	{
	}

	protected override StateElementType GetStateElementType()
	{
		return StateElementType.Misc;
	}

	protected override void OnEnter()
	{
		// Slows look input while the nudge runs; OnExit puts it back to 1.
		_playerCommon.ExternalLookMultiplier = 0.7f;
		_rotationTime = 0f;
		_startRotationBody = _playerBodyTransform.localRotation;
		_startRotationCam = StereoFix.LookFix.GetLocalRotation(_playerCameraTransform);

		Vector3 relativePos = LookTarget.position - _playerBodyTransform.position;
		_targetRotationBody = Quaternion.LookRotation(relativePos, Vector3.up);

		relativePos = LookTarget.position - _playerCameraTransform.position;
		_targetRotationCam = Quaternion.LookRotation(relativePos, Vector3.up);
	}

	protected override void OnUpdate()
	{
		// Samples the curve at the elapsed fraction, so with a duration of 2 and 1 second elapsed
		// it samples at 0.5. The curve's output, not the elapsed time, ends the nudge, so a curve
		// that never reaches 1 never leaves this state.
		float rotationSpeed = RotationSpeedCurve.Evaluate(_rotationTime / RotationDuration);
		Quaternion bodyRotation = Quaternion.Lerp(_startRotationBody, _targetRotationBody, rotationSpeed);
		Quaternion camRotation = Quaternion.Lerp(_startRotationCam, _targetRotationCam, rotationSpeed);
		// The body keeps only yaw and the camera only pitch, so the body turns horizontally while
		// the camera tilts vertically.
		bodyRotation.eulerAngles = new Vector3(0f, bodyRotation.eulerAngles.y, 0f);
		camRotation.eulerAngles = new Vector3(camRotation.eulerAngles.x, 0f, 0f);

		_playerCommon.SetCharacterLocalRotation(bodyRotation);
		_playerCommon.SetCameraLocalRotation(camRotation);

		// Time advances after sampling, so the first frame samples the curve at 0.
		_rotationTime += Time.deltaTime;

		if (rotationSpeed >= 1f)
		{
			Player_Manager.Instance.SetState(typeof(Player_State_Standard), null);
		}
	}

	protected override void OnExit()
	{
		_playerCommon.ExternalLookMultiplier = 1f;

		if (OnCompleteTrigger != null)
		{
			OnCompleteTrigger.Trigger(false);
		}
	}
}
