/*
 * Stops the player on each physics step by zeroing the rigidbody velocity when the player is
 * grounded, has no move or jump input, and is moving slower than the sleep threshold.
 */
using UnityEngine;

public class Player_Behavior_ApplySleep : Player_Behavior_Base
{
	public Player_Behavior_ApplySleep(Player_Common common)
		: base(common)
	{
	}

	protected override StateElementType GetStateElementType()
	{
		return StateElementType.Move;
	}

	protected override void OnFixedUpdate()
	{
		ApplySleep();
	}

	private void ApplySleep()
	{
		// Squared speed is compared with the squared threshold, so with a threshold of 0.1 any
		// speed under 0.1 (squared under 0.01) is stopped.
		if (!_playerInput.GetMove() && !_playerInput.GetJumpDown() && _playerCommon.IsGrounded && _playerRigidbody.velocity.sqrMagnitude < Mathf.Pow(_playerAdvancedSettings.SleepThreshold, 2f))
		{
			_playerRigidbody.velocity = Vector3.zero;
		}
	}
}
