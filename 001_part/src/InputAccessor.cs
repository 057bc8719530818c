/*
 * Creates one Rewired-backed input for player 0 on first request and returns that same instance
 * afterwards.
 */
using UnityEngine;

public class InputAccessor : MonoBehaviour {

	InputBase _playerInput;

	public InputBase GetPlayerInput()
	{
		if (_playerInput == null)
		{
			CreatePlayerInput();
		}

		return _playerInput;
	}

	void CreatePlayerInput()
	{
		_playerInput = new InputRewired(Rewired.ReInput.players.GetPlayer(0));
	}
}
