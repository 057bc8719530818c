/*
 * A camera image effect with three variants of an edge-detection shader, low, medium and high, of
 * which only one material is active at a time. Medium is the default, and SetEdgeDetectionQuality
 * switches between them. On each render, before transparent objects are drawn, all parameters are
 * pushed into the active material only and the source is blitted through it. The debug methods
 * replace both edge colors with grays taken from the slider values, and reset them to the colors
 * captured in Start.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ToonEdgeDetection : MonoBehaviour {
    #region Variables
    [Range(0, 5f)]
    public float EdgeThickness = 0.5f;
    public Color DarkEdgesColor = Color.gray;
    public Color LightEdgesColor = Color.black;

    /// <summary>
    /// Captured once in Start, so ResetToDefaultColors returns to the inspector colors as they were
    /// at startup.
    /// </summary>
    Color _darkEdgesColorOriginal;
    Color _lightEdgesColorOriginal;

    [Range(0f, 1f)]
    public float DarkEdgesColor_Debug = 0.5f;
    [Range(0f, 1f)]
    public float LightEdgesColor_Debug = 0.5f;
    [Range(0f, 1f)]
    public float LightEdgesBlendFactor = 0f;
    [Header("Edge Detection Tweaks")]
    [Range(0f, 10f)]
    public float GeneralDepthStrength = 6.0f;
    [Range(0f, 10f)]
    public float InlineDepthStrength = 1.5f;
    [Range(0f, 10f)]
    public float OutlineDepthStrength = 0.8f;
    [Range(0f, 10f)]
    public float NormalStrength = 1.0f;
    [Range(0f, 0.1f)]
    public float LowDepthValuesThreshold = 0.04f;

    [Range(0f, 1f)]
    public float OutlineThreshold = 0.1f;
    [Range(0f, 30f)]
    public float OutlineViewDistance = 8f;
    [Range(0f, 30f)]
    public float InlineViewDistance = 6f;


    private Material _edgeDetectionMat;
    private Material _edgeDetectionMatLow;
    private Material _edgeDetectionMatMedium;
    private Material _edgeDetectionMatHigh;

    /// <summary>
    /// Lets SetEdgeDetectionQuality work even if it is called before OnEnable has created the
    /// materials.
    /// </summary>
    bool _hasInitializedMaterials = false;
    #endregion

    private void OnEnable()
    {
        this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;
        // Every enable creates three new materials and selects medium again, so disabling and
        // re-enabling loses the chosen quality.
        InitializeMaterials();
    }

    private void Start()
    {
        _darkEdgesColorOriginal = DarkEdgesColor;
        _lightEdgesColorOriginal = LightEdgesColor;
    }

    private void InitializeMaterials()
    {
        _edgeDetectionMatLow = new Material(Shader.Find("Hidden/ToonEdgeDetection_Low"));
        _edgeDetectionMatMedium = new Material(Shader.Find("Hidden/ToonEdgeDetection_Medium"));
        _edgeDetectionMatHigh = new Material(Shader.Find("Hidden/ToonEdgeDetection_High"));

        _edgeDetectionMat = _edgeDetectionMatMedium; //Default to medium
        _hasInitializedMaterials = true;
    }

    /// <summary>
    /// Despite the name, this returns the screen size in pixels, capped at 1920 by 1080: at 2560 by
    /// 1440 it returns (1920, 1080), and at 1280 by 720 the size is unchanged.
    /// </summary>
    private Vector2 GetTargetTexelSize()
    {
        //var screen width and screen height, bounded by 1080p
        float width = Mathf.Min(Screen.width, 1920f);
        float height = Mathf.Min(Screen.height, 1080f);

        return new Vector2(width, height);
    } //This is so that the edge detection is consistent across resolutions

    #region Unity Callbacks & Functions
    [ImageEffectOpaque]
    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {

        // Values are set every frame, so a material that has just been switched in gets all
        // parameters on its first render.
        if (_edgeDetectionMat != null)
        {
            Vector2 texSize = GetTargetTexelSize();
            _edgeDetectionMat.SetVector("_TargetTexelSize", texSize);

            _edgeDetectionMat.SetFloat("_EdgeThickness", EdgeThickness);
            _edgeDetectionMat.SetVector("_DarkEdgesColor", DarkEdgesColor);
            _edgeDetectionMat.SetVector("_LightEdgesColor", LightEdgesColor);

            _edgeDetectionMat.SetFloat("_LightEdgesBlendFactor", LightEdgesBlendFactor);

            _edgeDetectionMat.SetFloat("_GeneralDepthStrength", GeneralDepthStrength);
            _edgeDetectionMat.SetFloat("_InlineDepthStrength", InlineDepthStrength);
            _edgeDetectionMat.SetFloat("_OutlineDepthStrength", OutlineDepthStrength);
            _edgeDetectionMat.SetFloat("_NormalStrength", NormalStrength);
            _edgeDetectionMat.SetFloat("_LowDepthValuesThreshold", LowDepthValuesThreshold);

            _edgeDetectionMat.SetFloat("_OutlineThreshold", OutlineThreshold);
            _edgeDetectionMat.SetFloat("_OutlineViewDistance", OutlineViewDistance);
            _edgeDetectionMat.SetFloat("_InlineViewDistance", InlineViewDistance);

            Graphics.Blit(src, dst, _edgeDetectionMat);
        }
    }
    #endregion

    #region Debug Tools

    public string SetNewColors()
    {
        // Makes a gray with r, g and b all equal to the debug slider and keeps the original alpha;
        // for example, 0.5 gives (0.5, 0.5, 0.5, a).
        DarkEdgesColor = new Color(DarkEdgesColor_Debug, DarkEdgesColor_Debug, DarkEdgesColor_Debug, _darkEdgesColorOriginal.a);
        LightEdgesColor = new Color(LightEdgesColor_Debug, LightEdgesColor_Debug, LightEdgesColor_Debug, _lightEdgesColorOriginal.a);
        CustomDebug.Log(string.Format("Setting DarkEdgesColor to {0}", DarkEdgesColor), DebugType.Temp, this);
        CustomDebug.Log(string.Format("Setting LightEdgesColor to {0}", LightEdgesColor), DebugType.Temp, this);

        // Only the dark color's text is returned, even though both colors change.
        return DarkEdgesColor.ToString();
    }

    public string ResetToDefaultColors()
    {
        DarkEdgesColor = _darkEdgesColorOriginal;
        LightEdgesColor = _lightEdgesColorOriginal;
        CustomDebug.Log(string.Format("Restting DarkEdgesColor to {0}", DarkEdgesColor), DebugType.Temp, this);
        CustomDebug.Log(string.Format("Resetting LightEdgesColor to {0}", LightEdgesColor), DebugType.Temp, this);

        return DarkEdgesColor.ToString();
    }

    public void SetEdgeDetectionQuality(int qualityLevel)
    {
        if (!_hasInitializedMaterials)
        {
            InitializeMaterials();
        }

        // Any quality level other than 0, 1 or 2 leaves the current material as it is.
        if (qualityLevel == 0)
        {
            _edgeDetectionMat = _edgeDetectionMatLow;
        }
        else if (qualityLevel == 1)
        {
            _edgeDetectionMat = _edgeDetectionMatMedium;
        }
        else if (qualityLevel == 2)
        {
            _edgeDetectionMat = _edgeDetectionMatHigh;
        }
    }
    #endregion

}
