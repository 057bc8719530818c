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
		Killzone[] array = Object.FindObjectsOfType<Killzone>();
		for (int i = 0; i < array.Length; i++)
		{
			float num = array[i].transform.position.y - array[i].transform.localScale.y / 2f - array[i].BoxCollider.size.y / 2f;
			if (num < SCENE_KILL_Y_POSITION)
			{
				SCENE_KILL_Y_POSITION = num - 10f;
			}
		}
	}

	public static void ResetSceneKillYPosition()
	{
		SCENE_KILL_Y_POSITION = Player_Manager.Instance.Common.PlayerBodyTransform.position.y - 10f;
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
		_screenFade.DoneFading += SetToRespawnState;
		Player_Manager.Instance.Common.CharacterAudio.MyAudioClass.PlaySound(Player_Manager.Instance.Common.CharacterAudio.PlayerFallEvent);
	}

	private void EnableFog()
	{
		MeshRenderer component = GetComponent<MeshRenderer>();
		if (component != null)
		{
			component.enabled = true;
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
