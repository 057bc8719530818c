using UnityEngine;

//Camera image effect that applies the gamma adjustment chosen in the graphics menu.
[RequireComponent(typeof(Camera))]
public class ContrastBrightnessGammaCorrection : MonoBehaviour
{
    /// <summary>
    /// The effect is not clamped in code, but the inspector slider keeps GammaAdjustment between 0
    /// and 0.5.
    /// </summary>
    [Range(0f, 0.5f)]
    public float GammaAdjustment = 0f;

    private Material _gammaMat;

    private void Awake()
    {
        // Each camera creates and owns this material, which is why OnDestroy destroys it.
        _gammaMat = new Material(Shader.Find("Hidden/ContrastBrightnessGammaCorrection"));
    }

    private void OnDestroy()
    {
        Destroy(_gammaMat);
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        _gammaMat.SetFloat("_Gamma", GammaAdjustment);
        Graphics.Blit(src, dst, _gammaMat);
    }
}
