/*
 * Holds the parameters of one camera shake and broadcasts them. The static calls hand the settings
 * to the player look behaviour first, then raise the matching event for any other listeners.
 */
using UnityEngine;

public class CameraShakeSettings
{
    public delegate void ShakeCameraDelegate(CameraShakeSettings cameraShakeSettings);


    public static event ShakeCameraDelegate ShakeCameraEvent;
    public static event ShakeCameraDelegate StopCameraEvent;

    public float ShakeAmount;
    public float Duration;
    public float FadeRadius;
    public Transform TargetTransform;
    public bool EmitFromTarget;
    public bool Infinite;
    public AnimationCurve FadeCurve;

    Vector3 _targetPosition;

    public Vector3 TargetPosition
    {
        get
        {
            // The last known position is cached, so the property still returns it after
            // TargetTransform becomes null. Before any read with a target, it is the zero vector.
            if (TargetTransform != null)
            {
                _targetPosition = TargetTransform.position;
            }

            return _targetPosition;
        }
    }

    public float ShakeBasedOnDistanceFromTarget(Transform playerCamera)
    {
        if (TargetTransform == null)
        {
            return 0;
        }
        float dist = Vector3.Distance(playerCamera.position, TargetPosition);
        // Distance is scaled into 0..1 by FadeRadius before the curve is applied. For example, 5
        // units with a radius of 10 evaluates the curve at 0.5, and anything beyond the radius
        // uses the curve's value at 1.
        dist = Mathf.Min(dist / FadeRadius, 1);
        dist = FadeCurve.Evaluate(dist);
        return ShakeAmount * dist;
    }

    public static void ShakeCamera(CameraShakeSettings cameraSettings)
    {
        Player_Behavior_StandardLook.StartScreenShake(cameraSettings);
        if (ShakeCameraEvent != null)
        {
            ShakeCameraEvent(cameraSettings);
        }
    }

    public static void StopCameraShake(CameraShakeSettings cameraSettings)
    {
        Player_Behavior_StandardLook.StopScreenShake(cameraSettings);
        if (StopCameraEvent != null)
        {
            StopCameraEvent(cameraSettings);
        }
    }
}
