/*
 * In Awake, it can create a screen-space camera under itself, an audio-log logo under that camera,
 * and an inventory under itself. Start records Camera.main as the player camera. The static
 * converters move a position from one camera into the other through viewport space. Both cameras
 * are held in static fields, so every instance and static caller shares them, and the most
 * recently created camera wins.
 */
using FullInspector;
using UnityEngine;
using Rewired;

public class ScreenSpaceObjectManager : BaseBehavior
{

	[InspectorHeader("Prefab References")]
	[InspectorDivider]
	public GameObject CameraPrefab;
	public GameObject AudioLogLogoPrefab;
	public GameObject InventoryPrefab;


	[InspectorHeader("Choose Instantiators")]
	public bool InstantiateCamera = true;
	public bool InstantiateAudioLogLogo = true;
	public bool InstantiateInventory = true;


	// STATIC VARIABLES
	private static Camera _screenSpaceCamera;
	private static Camera _playerCamera;

	protected override void Awake()
	{
		base.Awake();

		transform.position = Vector3.zero;

		if (InstantiateCamera)
		{
			CreateCamera();
		}

		// Runs after camera creation because the logo needs that camera as its parent.
		if (InstantiateAudioLogLogo)
		{
			CreateAudioLogLogo();
		}

		if (InstantiateInventory)
		{
			CreateInventory();
		}
	}

	void Start()
	{
		_playerCamera = Camera.main;

		if (_screenSpaceCamera == null || _playerCamera == null)
		{
			Debug.LogError("ERROR. Needs camera references!");
		}
	}


	// PUBLIC METHODS
	public static Vector3 ConvertPosToPlayerCamera(Vector3 posToConvert)
	{
		// The factor multiplies the destination camera's near clip distance to set depth. A near
		// plane of 0.3 with factor 3 places the point 0.9 units in front.
		return ConvertCameraSpacePos(_screenSpaceCamera, _playerCamera, posToConvert, 3f);
	}

	public static Vector3 ConvertPosToScreenSpaceCamera(Vector3 posToConvert)
	{
		return ConvertCameraSpacePos(_playerCamera, _screenSpaceCamera, posToConvert, 40f);
	}


	// PRIVATE METHODS
	private static Vector3 ConvertCameraSpacePos(Camera sourceCam, Camera destCam, Vector3 posToConvert, float nearClippingOffset)
	{
		// x and y keep the point's place on screen, and z is replaced so the result sits at a
		// fixed distance from the destination camera.
		Vector3 viewPortPos = sourceCam.WorldToViewportPoint(posToConvert);
		viewPortPos.z = destCam.nearClipPlane * nearClippingOffset;

		return destCam.ViewportToWorldPoint(viewPortPos);
	}

	private void CreateCamera()
	{
		GameObject screenSpaceCamera = Instantiate<GameObject>(CameraPrefab, transform, false);
		if (screenSpaceCamera != null)
		{
			_screenSpaceCamera = screenSpaceCamera.GetComponent<Camera>();
		}
	}

	private void CreateAudioLogLogo()
	{
		if (_screenSpaceCamera == null)
		{
			Debug.LogError("ERROR. Needs a camera parent!");
			return;
		}

		GameObject AudioLogLogoObj = Instantiate<GameObject>(AudioLogLogoPrefab, _screenSpaceCamera.transform, false);
	}

	private void CreateInventory()
	{
		GameObject InventoryObj = Instantiate<GameObject>(InventoryPrefab, transform, false);
	}
}
