/*
 * Puts the player manager into the camera-nudging state and passes this component, whose fields
 * hold the look target, rotation curve, duration and completion trigger; no delay is returned.
 */
using System.Diagnostics;
using FullInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class TA_NudgeCamera : TriggerAction
{
    
    public Transform LookTarget;
    public AnimationCurve CameraRotationSpeedCurve;
    public float RotationDuration;
    public TriggerCall TriggerToCallOnComplete;

    public override float Trigger()
    {
        Player_Manager.Instance.SetState(typeof(Player_State_CameraNudging), this);
        return 0f;
    }
}
