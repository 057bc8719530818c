/*
 * Drives the emission colour of the renderer's first material from a loudness value. The value
 * times IncreaseModifier, clamped to MinValue..MaxValue, is written to each enabled channel;
 * disabled colour channels stay 0 and alpha stays 1.
 */
using UnityEngine;

public class AudioLoudnessEmission : AudioLoudness
{
    public MeshRenderer MeshRenderer;

    public float IncreaseModifier = 5;
    public bool Red = true;
    public bool Green = true;
    public bool Blue = true;
    public bool Alpha;

    public Color _outputColor;

    public override void SetValue(float value)
    {
        if (MeshRenderer == null)
        {
            Debug.LogError("ERROR. Needs to assign MeshRenderer!", this);
            return;
        }

        // For example 0.1 × 5 = 0.5, if within range, gives (0.5, 0.5, 0.5, 1) with the default
        // channels.
        float amt = value * IncreaseModifier;
        amt = Mathf.Clamp(amt, MinValue, MaxValue);

        _outputColor = new Color(0, 0, 0, 1);

        if (Red)
        {
            _outputColor.r = amt;
        }

        if (Green)
        {
            _outputColor.g = amt;
        }

        if (Blue)
        {
            _outputColor.b = amt;
        }

        if (Alpha)
        {
            _outputColor.a = amt;
        }

        MeshRenderer.materials[0].SetColor("_EmissionColor", _outputColor);
    }
}
