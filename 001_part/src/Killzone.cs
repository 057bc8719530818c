/*
 * Kills the player when their trigger enters this zone. It hides the HUD, fades the screen with
 * the killzone fade settings and plays the fall sound; once the fade ends, it switches the player
 * to the respawn state. A static helper also derives a scene-wide kill height from the lowest
 * killzone.
 */
using UnityEngine;

public class Killzone : TriggerZone_Base
{
	public static float SCENE_KILL_Y_POSITION { get; private set; }

	private ScreenFade _screenFade;

	private ScreenFade.Settings _screenFadeSettings;

	private const float _playerYOffset = 10f;

	private void Start()
	{
		_screenFade = Player_Manager.Instance.Common.MenuManager.ScreenFade;
		_screenFadeSettings = Player_Manager.Instance.Common.PlayerAdvancedSettings.KillzoneFadeOutSettings;
		EnableFog();
	}

	public static void FindLowestKillzoneYPosition()
	{
		ResetSceneKillYPosition();
		Killzone[] killzones = Object.FindObjectsOfType<Killzone>();
		for (int i = 0; i < killzones.Length; i++)
		{
			// Example: a player at y 5 gives a start value of -5. A zone at y -20 with scale y 4
			// and collider size y 2 gives bottomY -20 - 2 - 1 = -23, below -5, so the kill height
			// becomes -33. A later zone with bottomY -30 is not below -33 and changes nothing.
			float bottomY = killzones[i].transform.position.y - killzones[i].transform.localScale.y / 2f - killzones[i].BoxCollider.size.y / 2f;
			if (bottomY < SCENE_KILL_Y_POSITION)
			{
				SCENE_KILL_Y_POSITION = bottomY - _playerYOffset;
			}
		}
	}

	public static void ResetSceneKillYPosition()
	{
		SCENE_KILL_Y_POSITION = Player_Manager.Instance.Common.PlayerBodyTransform.position.y - _playerYOffset;
	}

	protected override void SetLayerAndTag()
	{
		base.gameObject.tag = LayerManager.KILLZONE_TAG;
		base.gameObject.layer = LayerMask.NameToLayer(LayerManager.KILLZONE_LAYER);
	}

	private void OnTriggerEnter(Collider c)
	{
		if (!c.CompareTag(LayerManager.PLAYER_TRIGGER_TAG) || BuildManager.TrailerMode || Player_Manager.Instance.CurrentState is Player_State_NoClip)
		{
			return;
		}
		CustomDebug.Log("Player killed by killzone", DebugType.State, this);
		GameplayGUIManager.Instance.HideGameGUI(true);
		_screenFade.Fade(_screenFadeSettings);
		// Subscribed after the fade starts; SetToRespawnState unsubscribes itself, so each entry
		// triggers one respawn.
		_screenFade.DoneFading += SetToRespawnState;
		Player_Manager.Instance.Common.CharacterAudio.MyAudioClass.PlaySound(Player_Manager.Instance.Common.CharacterAudio.PlayerFallEvent);
	}

	private void EnableFog()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.enabled = true;
		}
	}

	private void SetToRespawnState()
	{
		if (_screenFade.DoneFading != null)
		{
			_screenFade.DoneFading -= SetToRespawnState;
		}
		Player_Manager.Instance.SetState(typeof(Player_State_Respawn));
	}
}
