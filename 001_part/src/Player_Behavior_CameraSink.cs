using UnityEngine;

public class Player_Behavior_CameraSink : Player_Behavior_Base
{
	public delegate void SinkingDelegate(float sinkTime);
	public static event SinkingDelegate OnSinking;

	public delegate void VoidDelegate();

	public VoidDelegate DoneSinking;

	private Vector3 _startPos;

	private float _timer;

	private float _sinkTime;
	private float _speedTime;
	private float _lookTime;

	private float _velocityModifier;

	public Player_Behavior_CameraSink(Player_Common common)
		: base(common)
	{
	}

	protected override StateElementType GetStateElementType()
	{
		// Lowers the camera while slowing the player's movement and look, driven by three curves
		// over the sink duration. OnEnter records the camera's start position, hides the gameplay
		// GUI and plays the sinking sound. Each OnUpdate samples the curves at the elapsed
		// fraction and applies them. It then advances and clamps the timer and reports progress
		// through the static OnSinking event.
		return StateElementType.Animation;
	}

	protected override void OnEnter()
	{
		_startPos = _playerCameraTransform.localPosition;
		_timer = 0f;
		GameplayGUIManager.Instance.HideGameGUI(true);
		Player_Manager.Instance.Common.CharacterAudio.MyAudioClass.PlaySound(Player_Manager.Instance.Common.CharacterAudio.ShadowSinkingEvent);
	}

	protected override void OnExit()
	{
		_timer = 0f;
	}

	protected override void OnUpdate()
	{
		// The duration is scaled by the shadow-sinking state's static multiplier; a sink duration
		// of 3 with a multiplier of 1 gives 3 seconds.
		float sinkDuration = _playerMovementSettings.SinkDuration * Player_State_ShadowSinking.ShadowSinkDurationMultiplier;

		// This runs before the timer advances, and the timer is clamped to the duration. So
		// DoneSinking fires on the frame after sinking ends and again on every frame after that.
		if (DoneSinking != null && _timer >= sinkDuration)
		{
			DoneSinking();
		}

		_sinkTime = _playerMovementSettings.SinkMultiplierCurve.Evaluate(_timer / sinkDuration);
		_speedTime = _playerMovementSettings.SpeedMultiplierCurve.Evaluate(_timer / sinkDuration);
		_lookTime = _playerMovementSettings.LookMultiplierCurve.Evaluate(_timer / sinkDuration);

		// A speed curve value of 0.25 keeps 0.75 of the velocity. Because it is applied every
		// frame, the slowdown compounds.
		_velocityModifier = 1f - _speedTime;
		_playerCommon.PlayerRigidbody.velocity *= _velocityModifier;

		_playerCommon.ExternalSpeedMultiplier = _velocityModifier;
		_playerCommon.ExternalLookMultiplier = 1f - _lookTime;
		// Only the camera's local height changes, moving from its start height toward -1.3 as the
		// sink curve goes from 0 to 1.
		_playerCameraTransform.localPosition = new Vector3(_playerCameraTransform.localPosition.x, Mathf.Lerp(_startPos.y, -1.3f, _sinkTime), _playerCameraTransform.localPosition.z);
		_timer += Time.deltaTime;
		// The clamp keeps every curve fraction at 1 or below.
		_timer = Mathf.Min(_timer, sinkDuration);

		if (OnSinking != null)
		{
			// Progress is measured against the sink time plus the fade-out time, so a 3 second
			// sink with a 1 second fade reports 0.75 when sinking ends.
			OnSinking(_timer / (sinkDuration + _playerAdvancedSettings.ShadowSinkFadeOutSettings.Duration));
		}
	}
}
