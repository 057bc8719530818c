/*
 * Each frame, this maps a Variables value to a weight from 0 to 1 and sets the RawImage colour to
 * the blend of StartColor and EndColor at that weight. A bool gives exactly 0 or 1, while ints and
 * floats are normalised over their configured range.
 */
using UnityEngine;
using UnityEngine.UI;
using FullInspector;

public class LM_Eval_CanvasScreenFade : BaseBehavior
{
    public RawImage Image;
    public Color StartColor = new Color(0f, 0f, 0f, 0f);
    public Color EndColor = Color.white;
    [InspectorDivider]
    [InspectorHeader("Variables")]
    public Variables Variables;
    public Variables.VariableType ChooseVariable;
    [InspectorShowIf("_usingFloat")]
    public float MapMinimumFloat = 0f;
    [InspectorShowIf("_usingFloat")]
    public float MapMaximumFloat = 1f;
    [InspectorShowIf("_usingInt")]
    public float MapMinimumInt = 0f;
    [InspectorShowIf("_usingInt")]
    public float MapMaximumInt = 1f;
    private bool _usingFloat { get { return ChooseVariable == Variables.VariableType.Float; } }
    private bool _usingInt { get { return ChooseVariable == Variables.VariableType.Int; } }
    private bool _usingBool { get { return ChooseVariable == Variables.VariableType.Bool; } }
    private Color _newColor;

    void Start()
    {
    }

    void Update()
    {
        if (_usingBool)
            FadeWithWeight(Variables.Bool ? 1f : 0f);
        else if (_usingInt)
            FadeWithWeight(Normalize(Variables.Int, MapMinimumInt, MapMaximumInt));
        else
            FadeWithWeight(Normalize(Variables.Float, MapMinimumFloat, MapMaximumFloat));
    }

    private void FadeWithWeight(float weight)
    {
        // Color.Lerp clamps the weight, so the colour stays between StartColor and EndColor.
        _newColor = Color.Lerp(StartColor, EndColor, weight);
        Image.color = _newColor;
    }

    /// <summary>
    /// This computes (number - min) / (max - min), clamped to 0..1. For example, 5 with range 0..10
    /// gives 0.5, and 15 gives 1.
    /// </summary>
    private float Normalize(float number, float min, float max)
    {
        number -= min;
        max -= min;
        number /= max;
        return Mathf.Clamp01(number);
    }
}
