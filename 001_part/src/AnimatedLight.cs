/*
 * Drives a light's intensity, spot angle and range from three AnimationCurves, each with its own
 * elapsed time and done flag. Start finds the light, records its starting values and begins
 * playback. Each frame, Update advances all three properties by Time.deltaTime through
 * ApplyIntensity, ApplyAngle and ApplyRange. A curve's length is the time of its last key: looping
 * wraps the time, and a one-shot clamps it and marks that property done. Once all three are done,
 * animation stops, and PlayAnimation re-arms it.
 */
using FullInspector;
using UnityEngine;

public class AnimatedLight : BaseBehavior
{
    public bool Loop = true;
    public Light Light;

    [InspectorHeader("Intensity")]
    [InspectorDivider]
    public AnimationCurve LightIntensity = AnimationCurve.Linear(0, 1, 1, 1);

    [InspectorName("Relative")]
    [InspectorTooltip("Use curve as a multiplier (using the component's orignal value).")]
    public bool IntensityRelative = true;

    /// <summary>
    /// Seconds into the intensity curve, kept between zero and the curve's last key time by
    /// ApplyIntensity.
    /// </summary>
    float _timeElapsed_Intensity;

    [InspectorHeader("Spotangle")]
    [InspectorDivider]
    public AnimationCurve SpotAngle = AnimationCurve.Linear(0, 1, 1, 1);

    [InspectorName("Relative")]
    [InspectorTooltip("Use curve as a multiplier (using the component's orignal value).")]
    public bool AngleRelative = true;

    float _timeElapsed_Angle;

    [InspectorDivider]
    [InspectorHeader("Range")]
    public AnimationCurve LightRange = AnimationCurve.Linear(0, 1, 1, 1);

    [InspectorName("Relative")]
    [InspectorTooltip("Use curve as a multiplier (using the component's orignal value).")]
    public bool RangeRelative = true;

    float _timeElapsed_Range;

    /// <summary>
    /// Cleared by Update once all three done flags are set; done flags are only set when Loop is
    /// false.
    /// </summary>
    bool _animate;
    bool _intensityDone;
    bool _angleDone;
    bool _rangeDone;

    /// <summary>
    /// Captured once in Start and used as multipliers whenever the matching Relative flag is on.
    /// </summary>
    float _origIntensity;
    float _origRange;
    float _origAngle;

    private void Start()
    {
        if (Light == null)
        {
            // Only looks on this GameObject; without a light the component disables itself, so
            // Update never touches a null Light.
            if (!FindLight())
            {
                Debug.Log("No light added on " + gameObject.name + "!");
                enabled = false;
                return;
            }
        }

        // Read before any Apply call, so relative curves scale the authored values rather than
        // already animated ones.
        _origIntensity = Light.intensity;
        _origRange = Light.range;
        _origAngle = Light.spotAngle;

        PlayAnimation(Loop);
    }

    private void Update()
    {
        if (_angleDone && _intensityDone && _rangeDone) { _animate = false; }

        if (_animate)
        {
            ApplyIntensity();
            ApplyAngle();
            ApplyRange();
        }
    }

    bool FindLight()
    {
        Light = GetComponent<Light>();

        return Light != null;
    }

    void ApplyIntensity()
    {
        if (_intensityDone) { return; }

        var totalTime = LightIntensity[LightIntensity.length - 1].time;

        _timeElapsed_Intensity += Time.deltaTime;

        if (_timeElapsed_Intensity > totalTime)
        {
            if (Loop)
            {
                // Wraps into the curve's range, e.g. length 1 s and elapsed 1.25 s gives 0.25 s.
                _timeElapsed_Intensity = _timeElapsed_Intensity % totalTime;
            }
            else
            {
                // Clamping to the end makes the last evaluation return the final key's value.
                _timeElapsed_Intensity = totalTime;
                _intensityDone = true;
            }
        }

        // E.g. curve value 0.5 and original intensity 2 gives 1; with IntensityRelative off the
        // light gets 0.5 directly.
        Light.intensity = LightIntensity.Evaluate(_timeElapsed_Intensity) * (IntensityRelative ? _origIntensity : 1);
    }

    void ApplyAngle()
    {
        if (_angleDone) { return; }

        // Fields are passed by ref so the shared helper advances this property's own timer and
        // done flag.
        EvaluateLightProperty(ref SpotAngle, ref _timeElapsed_Angle, ref _angleDone);

        Light.spotAngle = SpotAngle.Evaluate(_timeElapsed_Angle) * (AngleRelative ? _origAngle : 1);
    }

    void ApplyRange()
    {
        if (_rangeDone) { return; }

        EvaluateLightProperty(ref LightRange, ref _timeElapsed_Range, ref _rangeDone);

        Light.range = LightRange.Evaluate(_timeElapsed_Range) * (RangeRelative ? _origRange : 1);
    }

    /// <summary>
    /// Applies the same time stepping as ApplyIntensity to whichever curve, timer and flag the
    /// caller passes.
    /// </summary>
    void EvaluateLightProperty(ref AnimationCurve lightProperty, ref float timeElapsed, ref bool done)
    {
        var totalTime = lightProperty[lightProperty.length - 1].time;

        timeElapsed += Time.deltaTime;

        if (timeElapsed > totalTime)
        {
            if (Loop)
            {
                timeElapsed = timeElapsed % totalTime;
            }
            else
            {
                timeElapsed = totalTime;
                done = true;
            }

        }
    }

    /// <summary>
    /// Without restartAnimation a finished one-shot keeps its timer at the end, so the next frame
    /// clamps again and it holds its final value.
    /// </summary>
    public void PlayAnimation(bool loopAnimation = false, bool restartAnimation = false)
    {
        if (restartAnimation)
        {
            _timeElapsed_Intensity = 0;
            _timeElapsed_Range = 0;
            _timeElapsed_Angle = 0;
        }

        _animate = true;
        _angleDone = false;
        _intensityDone = false;
        _rangeDone = false;

    }

}
