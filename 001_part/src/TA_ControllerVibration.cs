/*
 * Plays a controller vibration through the player's VibrationManager when the action fires. It is
 * either a fixed-strength impulse or a strength that follows an AnimationCurve over CurveDuration,
 * scaled by CurveMultiplier.
 */
using UnityEngine;

public class TA_ControllerVibration : TriggerAction {

    public VibrationType MyVibrationType;

    [Header("Impulse vibration (one-time")]
    public float ImpulseStrength = 1;
    public float ImpulseDuration = 1;

    [Header("Animation Curve")]
    public AnimationCurve VibrationCurve;
    public float CurveDuration = 1;
    public float CurveMultiplier = 1;

    /// <summary>
    /// Selects which of the two VibrationManager calls Trigger makes.
    /// </summary>
    public enum VibrationType {Impulse, AnimationCurve}

    public override float Trigger() {
        switch (MyVibrationType) {
            case VibrationType.Impulse:
                Player_Manager.Instance.Common.VibrationManager.ImpulseVibration(ImpulseStrength, ImpulseDuration);
                break;

            case VibrationType.AnimationCurve:
                Player_Manager.Instance.Common.VibrationManager.CurveVibration(VibrationCurve, CurveDuration,
                    CurveMultiplier);
                break;
        }
        return 0;
    }
}
