/*
 * Fades a per-object colour each frame toward a target: the controller's glow colour while active,
 * or black once deactivated. Activating registers the object with GlowController, and the object
 * deregisters itself when the fade-out gets close enough to black. It also keeps a material count
 * for each child renderer.
 */
using System.Collections.Generic;
using UnityEngine;

//An object that the GlowController draws with a glow, fading towards the controller's glow colour.
public class GlowObjectCmd : MonoBehaviour
{
    public Color CurrentColor { get; private set; }
    public Dictionary<Renderer, int> SubMeshCountDict = new Dictionary<Renderer, int>();

    private Color _targetColor = Color.black;
    private bool _glowActive;

    void Awake()
    {
        CurrentColor = Color.black;
        foreach (Renderer childRenderer in GetComponentsInChildren<Renderer>())
        {
            // At least 1, so a renderer with no shared materials still counts as one submesh.
            SubMeshCountDict[childRenderer] = Mathf.Max(1, childRenderer.sharedMaterials.Length);
        }
    }

    public void ActivateGlow()
    {
        _glowActive = true;
        _targetColor = GlowController.Instance != null ? GlowController.Instance.GlowColor : Color.white;
        GlowController.RegisterObject(this);
    }

    public void DeactivateGlow()
    {
        _glowActive = false;
        _targetColor = Color.black;
    }

    void Update()
    {
        if (!_glowActive && CurrentColor == Color.black)
        {
            return;
        }

        float fadeSpeed = GlowController.Instance != null ? GlowController.Instance.FadeSpeed : 1f;
        CurrentColor = Color.Lerp(CurrentColor, _targetColor, Mathf.Clamp01(Time.deltaTime * fadeSpeed));

        // The Lerp fade only approaches black and never reaches it, so it is snapped once the RGB
        // length drops below 0.01, which also stops further Update work.
        if (!_glowActive && new Vector3(CurrentColor.r, CurrentColor.g, CurrentColor.b).magnitude < 0.01f)
        {
            CurrentColor = Color.black;
            GlowController.DeregisterObject(this);
        }
    }
}
