/*
 * A camera image effect that turns on the depth-normals texture and creates a material from a
 * hidden edge-detection shader when enabled. On each render, before transparent objects are drawn,
 * it copies the edge colors, strengths, distances and softness into that material and blits the
 * source image through it.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class SoftNoirEdgeDetection : MonoBehaviour {
    #region Variables
    #region Colors
    public Color LightEdgesColor = Color.black;
    public Color DarkEdgesColor = Color.gray;
    [Range(0f, 1f)]
    public float LightDepthStrength = 1.0f;
    [Range(0, 1f)]
    public float LightNormalStrength = 0.5f;
    [Range(0f, 1f)]
    public float DarkDepthStrength = 0.6f;
    [Range(0, 1f)]
    public float DarkNormalStrength = 0.4f;
    [Range(0f, 20f)]
    public float DarkDepthDistance = 12f;
    [Range(0f, 20f)]
    public float DarkNormalDistance = 7f;
    #endregion

    #region CutOffs
    [Range(1, 12)]
    public int Softness = 12;
    #endregion



    //Private Variables
    private Material _edgeDetectionMat;
    #endregion
    #region Unity Callbacks & Functions

    private void OnEnable()
    {
        // This needs a Camera on the same GameObject; the depth-normals mode gives the shader the
        // depth and normal data it reads.
        this.GetComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;

        _edgeDetectionMat = new Material(Shader.Find("Hidden/SoftNoirEdgeDetection"));
    }

    [ImageEffectOpaque]
    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {

        // With no material, nothing is blitted and dst is not written on that frame.
        if (_edgeDetectionMat != null)
        {
            _edgeDetectionMat.SetVector("_DarkEdgesColor", DarkEdgesColor);
            _edgeDetectionMat.SetVector("_LightEdgesColor", LightEdgesColor);

            _edgeDetectionMat.SetFloat("_LightDepthStrength", LightDepthStrength);
            _edgeDetectionMat.SetFloat("_LightNormalStrength", LightNormalStrength);
            _edgeDetectionMat.SetFloat("_DarkDepthStrength", DarkDepthStrength);
            _edgeDetectionMat.SetFloat("_DarkNormalStrength", DarkNormalStrength);
            _edgeDetectionMat.SetFloat("_DarkDepthDistance", DarkDepthDistance);
            _edgeDetectionMat.SetFloat("_DarkNormalDistance", DarkNormalDistance);

            // Softness is an int from 1 to 12, sent as a float under the name _OffsetsToUse.
            _edgeDetectionMat.SetFloat("_OffsetsToUse", Softness);

            Graphics.Blit(src, dst, _edgeDetectionMat);
        }
    }
    #endregion
}
