/*
 * Debug tool that saves a high-resolution screenshot from the player camera and switches
 * screenshot shadow and edge-colour settings. Alt+P starts TakeScreenshot, which turns on trailer
 * mode, applies edge colours on the first capture only, refreshes shadow maps, waits for the end
 * of the frame, renders the camera into a render texture, reads it back and writes a PNG under the
 * save folder. Each public setter returns a status string, or "NA" when debug mode is off or the
 * component is disabled.
 */
using System;
using System.Collections;
using System.IO;
using CachedShadowMap.Runtime;
using CachedShadowMap.Runtime.MonoBehaviours;
using UnityEngine;

public class ScreenshotCapture : MonoBehaviour
{
	// Public Fields
	public string ScreenshotPrefix = "Screenshot";
	/// <summary>
	/// Used only as the file extension; the bytes written are always PNG.
	/// </summary>
	public string ScreenshotType = "png";
    /// <summary>
    /// The render texture and the read-back texture both use this size, which does not depend on
    /// the screen's resolution.
    /// </summary>
    public int ScreenshotWidth = 4096;
    public int ScreenshotHeight = 2304;
    public KeyCode AltButton = KeyCode.LeftAlt;
    public KeyCode ScreenshotKey = KeyCode.P;
    public KeyCode SetDefaultShadowQualityKey = KeyCode.L;
	
	// Private Fields
    private Texture2D _gameViewTexture;
	private Texture2D _finalTexture;
	private TextureFormat _textureFormat = TextureFormat.RGB24;
	private RenderTexture _renderTexture;

	private void Start()
	{
		// The component starts disabled and must be enabled before any hotkey or setter works.
		enabled = false;
	}

	private void Update()
	{
		if (DebugChanger.DEBUG_MODE == false)
		{
			return;
		}
		if (enabled == false)
		{
			return;
		}

		if (Input.GetKey(AltButton) && Input.GetKeyDown(ScreenshotKey))
		{
			StartCoroutine(TakeScreenshot());
		}
		if (Input.GetKey(AltButton) && Input.GetKeyDown(SetDefaultShadowQualityKey))
		{
			SetExtraHighShadowResolution(0); //Default
		}
	}

	private string GetScreenshotName()
	{
		var myDocu = Path.Combine(GameSaveManager.FolderPath, BuildManager.SCREENSHOTS_FOLDER);
        Directory.CreateDirectory(myDocu);
        var timestamp = DateTime.Now.ToString("HH-mm-ss");
		// Example: "Screenshot_14-05-09_.png" in the screenshots folder; the name holds no date,
		// only the time.
		return string.Format("{0}/{1}_{2}_.{3}", myDocu, ScreenshotPrefix, timestamp, ScreenshotType);
	}
	
	
	public string SetExtraHighShadowResolution(int quality)
	{
		if (DebugChanger.DEBUG_MODE == false)
		{
			return "NA";
		}
		if (enabled == false)
		{
			return "NA";
		}

		string returnString = "";
		// 1 selects 4K, 2 selects 8K, and any other value clears both flags for the default
		// resolution; the flags only matter once UpdateResolutionAll rebuilds the shadow maps.
		if (quality == 1)
		{
			CachedShadowMapLightHx.USE_4K_FOR_SCREENSHOTS = true;
			CachedShadowMapLightHx.USE_8K_FOR_SCREENSHOTS = false;
			returnString = "Refreshing extra high shadow resolution for screenshots - 4K";
		}
		else if (quality == 2)
		{
			CachedShadowMapLightHx.USE_4K_FOR_SCREENSHOTS = false;
			CachedShadowMapLightHx.USE_8K_FOR_SCREENSHOTS = true;
			returnString = "Refreshing extra high shadow resolution for screenshots - 8K";
		}
		else 
		{
			CachedShadowMapLightHx.USE_4K_FOR_SCREENSHOTS = false;
			CachedShadowMapLightHx.USE_8K_FOR_SCREENSHOTS = false;
			returnString = "Refreshing extra high shadow resolution for screenshots - default (very high)";
		}
		ShadowMapCacheSystem.Instance.UpdateResolutionAll();

		Debug.Log(returnString);
		return returnString;
	}

	private const float _darkEdgesColorFor4K = 0.2f;
	private const float _lightEdgesColorFor4K = 0.2f;
	private bool _hasChangedEdgeDetection = false;
	/// <summary>
	/// Delegates to the edge-detection component and passes its status string back.
	/// </summary>
	public string SetNewEdgeColors()
	{
		if (DebugChanger.DEBUG_MODE == false)
		{
			return "NA";
		}
		if (enabled == false)
		{
			return "NA";
		}
		return Player_Manager.Instance.Common.ToonEdgeDetection.SetNewColors();
	}

	public string SetDefaultEdgeColors()
	{
		if (DebugChanger.DEBUG_MODE == false)
		{
			return "NA";
		}
		if (enabled == false)
		{
			return "NA";
		}

		return Player_Manager.Instance.Common.ToonEdgeDetection.ResetToDefaultColors();
	}

	private void FirstTimeEdgeDetectionChanger()
	{
		if (_hasChangedEdgeDetection == false)
		{
			// Runs once per component lifetime: the debug colours are set to 0.2 before the first
			// capture, and later captures keep whatever colours are current.
			Player_Manager.Instance.Common.ToonEdgeDetection.DarkEdgesColor_Debug = _darkEdgesColorFor4K;
			Player_Manager.Instance.Common.ToonEdgeDetection.LightEdgesColor_Debug = _lightEdgesColorFor4K;
			SetNewEdgeColors();
			_hasChangedEdgeDetection = true;
		}
	}


	public IEnumerator TakeScreenshot()
	{
		// Trailer mode hides debug overlays that check it, such as trigger labels and the trailer
		// pointer mesh.
		BuildManager.ToggleTrailerMode(true);
		FirstTimeEdgeDetectionChanger();
		// Shadow maps are rebuilt so the resolution flags set earlier apply to this frame.
		ShadowMapCacheSystem.Instance.UpdateResolutionAll();
		
		// wait for graphics to render
		yield return new WaitForEndOfFrame();

		_renderTexture = new RenderTexture(ScreenshotWidth, ScreenshotHeight, 24);
		_gameViewTexture = new Texture2D(ScreenshotWidth, ScreenshotHeight, _textureFormat, false);
		GenerateGameViewTexture();

		_finalTexture = _gameViewTexture; // for variations, blend other textures here

		Encode(_finalTexture);
		Destroy(_renderTexture);
		Destroy(_finalTexture);
	}

	private void GenerateGameViewTexture() {
		// Replaces the texture just created with the one CaptureRenderTexture returns, destroying
		// the first.
		Destroy(_gameViewTexture);
		_gameViewTexture = CaptureRenderTexture(Player_Manager.Instance.Common.PlayerCamera);
	}

	private Texture2D CaptureRenderTexture(Camera cam) {
		var texture = new Texture2D(ScreenshotWidth, ScreenshotHeight, _textureFormat, false);

		// ReadPixels copies from the active render texture, so it must point at the camera's
		// target while the pixels are read.
		RenderTexture.active = _renderTexture;
		cam.targetTexture = _renderTexture;
		cam.Render();

		texture.ReadPixels(new Rect(0, 0, ScreenshotWidth, ScreenshotHeight), 0, 0);
		texture.Apply();
		
		// The camera is given back its normal target, and the active texture is cleared, so later
		// rendering goes to the screen again.
		cam.targetTexture = null;
		RenderTexture.active = null;

		return texture;
	}

	private void Encode(Texture2D image)
	{
		byte[] bytes = image.EncodeToPNG();

		string name = GetScreenshotName();
		File.WriteAllBytes(name, bytes);

		Debug.Log("Screenshot saved: " + name);
	}
}
