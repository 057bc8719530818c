/*
 * Starts or stops a camera shake when the action fires and mirrors it with controller vibration.
 * For a start, the amount and the duration each come from an Index value or from a base value plus
 * a uniform random offset. An optional emitting Transform adds distance fade, and the finished
 * CameraShakeSettings goes to CameraShakeSettings.ShakeCamera. The vibration reuses the shake
 * amount and duration, scaled by ControllerVibrationMultiplier and a fixed factor of 1.3.
 */
using FullInspector;
using UnityEngine;

public class TA_CameraShake : TriggerAction {

    public ShakeType MyShakeType;
    public bool UseIndexForShakeAmount;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("UseIndexForShakeAmount")]
    [InspectorName("Index Used")]
    public Index ShakeIndexUsed;
    [InspectorHideIf("UseIndexForShakeAmount")]
    public float ShakeAmount;
    [InspectorHideIf("UseIndexForShakeAmount")]
    public float RandomAmountOffset;

    public bool UseIndexForDuration;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("UseIndexForDuration")]
    [InspectorName("Index Used")]
    public Index DurationIndexUsed;
    [InspectorHideIf("UseIndexForDuration")]
    public float Duration;
    [InspectorHideIf("UseIndexForDuration")]
    public float RandomDurationOffset;

    public bool EmitFromTransform;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("EmitFromTransform")]
    public Transform EmittingTransform;
    [FullInspector.InspectorIndent]
    [InspectorShowIf("EmitFromTransform")]
    public float FadeDistance = 10;
    [FullInspector.InspectorTooltip("'x = 0' is closest to target")]
    [FullInspector.InspectorIndent]
    [InspectorShowIf("EmitFromTransform")]
    public AnimationCurve FadeCurve = AnimationCurve.Linear(0, 1, 1, 0);
    
    public bool ShouldVibrateController = true;
    public float ControllerVibrationMultiplier = .5f;

    /// <summary>
    /// Scratch values for each trigger that carry the shake amount and duration to the vibration
    /// call.
    /// </summary>
    float _controllerVibrationStrength, _controllerVibrationDuration;
    const float _controllerVibrationDurationMultiplier = 1.3f;

    public override float Trigger() {
        CameraShakeSettings newCameraShake = new CameraShakeSettings();
        if (MyShakeType == ShakeType.StartShake) {
            // Start shake
            if (UseIndexForShakeAmount && ShakeIndexUsed != null) {
                newCameraShake.ShakeAmount = ShakeIndexUsed.Value;
                if (ShouldVibrateController) {
                    _controllerVibrationStrength = ShakeIndexUsed.Value;
                }
            }
            else {
                // Random.Range with floats includes both ends, so ShakeAmount 2 with offset 0.5
                // gives a value from 1.5 to 2.5.
                newCameraShake.ShakeAmount = ShakeAmount + Random.Range(-RandomAmountOffset, RandomAmountOffset);
                if (ShouldVibrateController) {
                    _controllerVibrationStrength = newCameraShake.ShakeAmount;
                }
            }

            if (UseIndexForDuration && DurationIndexUsed != null) {
                // The Index value is written back into Duration, replacing the inspector value for
                // any later use of that field.
                Duration = DurationIndexUsed.Value;
                newCameraShake.Duration = Duration;
                if (ShouldVibrateController) {
                    _controllerVibrationDuration = DurationIndexUsed.Value;
                }
            }
            else {
                // For example, Duration 1 with offset 0.25 gives a duration from 0.75 to 1.25.
                newCameraShake.Duration = Duration + Random.Range(-RandomDurationOffset, RandomDurationOffset);
                if (ShouldVibrateController) {
                    _controllerVibrationDuration = newCameraShake.Duration;
                }
            }

            if (EmitFromTransform) {
                newCameraShake.TargetTransform = EmittingTransform;
                newCameraShake.FadeRadius = FadeDistance;
                newCameraShake.FadeCurve = FadeCurve;
            }
            CameraShakeSettings.ShakeCamera(newCameraShake);
            if (ShouldVibrateController) {
                // With the default multiplier, amount 2 and duration 1 vibrate at strength 2 × 0.5
                // = 1 for 1 × 1.3 = 1.3.
                Player_Manager.Instance.Common.VibrationManager.ImpulseVibration(_controllerVibrationStrength * ControllerVibrationMultiplier,
                    _controllerVibrationDuration * _controllerVibrationDurationMultiplier);
            }
        }
        else {
            // Stop shake
            CameraShakeSettings.StopCameraShake(newCameraShake);
            // Stopping also cuts every controller vibration, not only the one started here.
            if (ShouldVibrateController) {
                Player_Manager.Instance.Common.VibrationManager.StopAllVibrations();
            }
        }
        return 0;
    }

    public enum ShakeType {StartShake, StopShake}
}
