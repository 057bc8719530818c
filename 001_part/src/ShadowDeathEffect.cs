/*
 * Raises a darkness level from 0 to 1 over EffectDuration seconds once started, and hands it to a
 * shader material as _Level on every rendered frame; stopping resets it to 0.
 */
using UnityEngine;

//Camera image effect that dissolves the screen into darkness while the player sinks into the shadows.
[RequireComponent(typeof(Camera))]
public class ShadowDeathEffect : MonoBehaviour
{
    public Material ShadowDeathMat;
    public float EffectDuration = 1f;

    private float _level = 0f;
    private bool _effectIsRunning;
    private Material _createdMat;

    private void Awake()
    {
        if (ShadowDeathMat == null)
        {
            // _createdMat is set only here, so OnDestroy destroys only a material this component
            // made.
            ShadowDeathMat = _createdMat = new Material(Shader.Find("Hidden/ShadowDeathEffect"));
        }
    }

    private void OnDestroy()
    {
        Destroy(_createdMat);
    }

    public void StartEffect()
    {
        _effectIsRunning = true;
    }

    public void StopEffect()
    {
        _effectIsRunning = false;
        _level = 0f;
    }

    private void Update()
    {
        if (_effectIsRunning)
        {
            // E.g. a duration of 1 at 60 fps adds about 0.017 per frame, reaching 1 after a
            // second.
            _level = Mathf.Min(_level + Time.deltaTime / EffectDuration, 1f);
        }
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        ShadowDeathMat.SetFloat("_Level", _level);
        Graphics.Blit(src, dst, ShadowDeathMat);
    }
}
