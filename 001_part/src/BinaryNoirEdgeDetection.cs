using System;
using UnityEngine;

/// <summary>
/// Runs in the editor as well, so OnEnable creates the material and the effect is drawn outside
/// play mode too.
/// </summary>
[ExecuteInEditMode]
public class BinaryNoirEdgeDetection : MonoBehaviour {
    #region Variables
    
    #region Edges
    //Thickness of the Edges
    [Range(0, 10.0f)]
    public float EdgeThickness = 0.5f;

    //Edge detection depth sensitivity :  lower => more edges
    [Range(0, 1.0f)]
    public float DepthSensitivity = 0.965f;

    //Edge detection normal sensitivity :  lower => more edges
    [Range(0, 3.0f)]
    public float NormalSensitivity = 1.3f;
    #endregion

    #region Colors
    //"Blend" the color of the Low Seperations and High Seperations  : 0.0 = all high, 1 = all low
    //NOTE : This is ONLY applicable if there are actually Medium Seperation edges!
    [Range(0, 1.0f)]
    public float BlendFactor = 0.5f;
    public Color LightEdgesColor = Color.black;
    public Color DarkEdgesColor = Color.gray;
    [Range(-100f, 100f)]
    public float DarkEdgesDepthFadeMin = 0.02f;
    [Range(-100f, 100f)]
    public float DarkEdgesDepthFadeMax = -0.05f;
    [Range(0f, 0.1f)]
    public float DarkEdgesNormalFadeMin = 0.02f;
    [Range(-1.0f, 0.01f)]
    public float DarkEdgesNormalFadeMax = -0.5f;
    #endregion

    #region AntiAliasing Shit
    [Range(0, 8f)]
    public int AAPasses = 2; //How many passes should we use?

    public Material AAMat;
    #endregion


    //Private Variables
    private Material _edgeDetectionMat;
    #endregion
    #region Unity Callbacks & Functions

    private void OnEnable()
    {
        // Makes the camera render its combined depth-and-normals texture for the edge material to
        // sample. This needs a Camera on the same object.
        this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;

        _edgeDetectionMat = new Material(Shader.Find("Hidden/BinaryNoirEdgeDetection"));
    }

    private void OnDisable()
    {
        // The material is created with new in every OnEnable, so it is destroyed here to keep
        // enable/disable cycles from piling up materials. DestroyImmediate also works in edit
        // mode.
        DestroyImmediate(_edgeDetectionMat);
    }

    /// <summary>
    /// Runs after opaque geometry and before transparents, so transparent objects get no edges.
    /// </summary>
    [ImageEffectOpaque]
    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {

        if (_edgeDetectionMat != null)
        {
            _edgeDetectionMat.SetFloat("_EdgeThickness", EdgeThickness);

            // Inverted so the inspector's "lower => more edges" holds. The default 0.965 reaches
            // the shader as 0.035.
            _edgeDetectionMat.SetFloat("_DepthSensitivity", 1 - DepthSensitivity);
            _edgeDetectionMat.SetFloat("_NormalSensitivity", NormalSensitivity);

            _edgeDetectionMat.SetFloat("_BlendFactor", BlendFactor);

            _edgeDetectionMat.SetFloat("_DarkEdgesDepthFadeMin", DarkEdgesDepthFadeMin);
            _edgeDetectionMat.SetFloat("_DarkEdgesDepthFadeMax", DarkEdgesDepthFadeMax);
            _edgeDetectionMat.SetFloat("_DarkEdgesNormalFadeMin", DarkEdgesNormalFadeMin);
            _edgeDetectionMat.SetFloat("_DarkEdgesNormalFadeMax", DarkEdgesNormalFadeMax);
            _edgeDetectionMat.SetVector("_DarkEdgesColor", DarkEdgesColor);
            _edgeDetectionMat.SetVector("_LightEdgesColor", LightEdgesColor);

            Graphics.Blit(src, dst, _edgeDetectionMat);
        }
    }
    #endregion
}
