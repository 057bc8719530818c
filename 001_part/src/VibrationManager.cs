/*
 * Turns player gameplay events and direct calls into rumble on a pluggable controller, checking
 * VibrationEnabled before each request. OnEnable subscribes handlers to static player and menu
 * events, and OnDisable removes them and stops vibration. Start initializes MyController, so it
 * must be assigned before then. A low-priority poll in Update and an application pause also cancel
 * rumble when vibration becomes unavailable.
 */
using System.Collections;
using FullInspector;
using Rewired;
using UnityEngine;

public class VibrationManager : BaseBehavior
{
    public IControllerVibration MyController;
    public float LandingDelay = 0.13f;

    /// <summary>
    /// True only when Rewired is ready, the current controller is a joystick, the saved strength is
    /// above zero and the game is not paused.
    /// </summary>
    public bool VibrationEnabled => ReInput.isReady && Player_Manager.Instance.Common.PlayerInput.IsCurrentControllerAJoystick() &&
                                   Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength > 0f
                                   && !MenuManager.GameIsPaused;
    

    private void OnEnable()
    {
        Player_Transition_AirToGround.OnPlayerLand += LandingVibration;
        Player_Behavior_CameraSink.OnSinking += SinkingVibration;
        Player_Transition_PickUpObject.OnPortablePickup += PickupVibration;
        Player_Transition_DropObject.OnPortablePutDown += PlaceDownVibration;
        Player_Behavior_Vaulting.OnVaultingUpdate += VaultingVibration;
        Player_Behavior_Vaulting.DoneVaulting += StopAllVibrations;
        // The pause event is routed to the bool overload, which ignores its argument.
        MenuManager.OnPauseMenu += StopAllVibrations;
        Player_Behavior_Respawn.OnDying += StopAllVibrations;
    }

    private void OnDisable()
    {
        Player_Transition_AirToGround.OnPlayerLand             -= LandingVibration;
        Player_Behavior_CameraSink.OnSinking                   -= SinkingVibration;
        Player_Transition_PickUpObject.OnPortablePickup        -= PickupVibration;
        Player_Transition_DropObject.OnPortablePutDown         -= PlaceDownVibration;
        Player_Behavior_Vaulting.OnVaultingUpdate              -= VaultingVibration;
        MenuManager.OnPauseMenu                                -= StopAllVibrations;
        Player_Behavior_Respawn.OnDying                        -= StopAllVibrations;
        Player_Behavior_Vaulting.DoneVaulting                  -= StopAllVibrations;
        StopAllVibrations();
    }

    void Start()
    {
        MyController.Initialize();
    }

    void Update()
    {
        // Polled only on low-priority frames, so rumble can continue briefly after vibration
        // becomes disabled.
        if(StaticHelperClass.UpdateInterval(StaticHelperClass.UpdatePriority.D_VeryLow) && !VibrationEnabled) StopAllVibrations();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause) StopAllVibrations();
    }

    public void StopAllVibrations()
    {
        // Cancelling is skipped until Rewired input is ready.
        if (ReInput.isReady) MyController.CancelAllVibrations();
    }

    private void StopAllVibrations(bool gamePaused)
    {
        StopAllVibrations();
    }

    //EVENT METHODS

    private void LandingVibration(float impact)
    {
        if(!VibrationEnabled) return;
        // VibrationEnabled is checked when the landing happens; the pulse itself fires
        // LandingDelay seconds later, 0.13 by default.
        this.Invoke(() => { MyController.LandingVibration(impact);}, LandingDelay);
    }

    private void SinkingVibration(float sinkingTimer)
    {
        if (!VibrationEnabled) return;
        MyController.ShadowSinking(sinkingTimer);
    }

    private void PickupVibration()
    {
        if (!VibrationEnabled) return;
        MyController.PickupPortableObject();
    }

    private void PlaceDownVibration()
    {
        if (!VibrationEnabled) return;
        MyController.PlaceDownPortableObject();
    }

    /// <summary>
    /// PortableObject calls this every frame while carried, with the beam danger value on both
    /// sides.
    /// </summary>
    public void PhotonConnectorVibration(float leftStrength, float rightStrength)
    {
        if (!VibrationEnabled) return;
        MyController.PhotonConnector(leftStrength, rightStrength);
    }

    private void VaultingVibration()
    {
        if (!VibrationEnabled) return;
        MyController.VaultingVibration();
    }

    //PUBLIC EVENT METHODS

    public void ImpulseVibration(float strength, float duration)
    {
        if (!VibrationEnabled) return;
        MyController.ImpulseVibration(strength, duration);
    }

    public void CurveVibration(AnimationCurve curve, float duration, float multiplier)
    {
        if (!VibrationEnabled) return;
        // The curve keeps playing to its end even if vibration becomes disabled midway.
        StartCoroutine(CurveEvaluation(curve, duration, multiplier));
    }

    private IEnumerator CurveEvaluation(AnimationCurve curve, float duration, float multiplier)
    {
        float t = 0f;

        while (t < duration)
        {
            // Samples the curve over normalized time. Example: duration 2, t 0.5 and multiplier 1
            // evaluate the curve at 0.25.
            float value = curve.Evaluate(t / duration) * multiplier;
            MyController.CurveAnimation(value);
            t += Time.deltaTime;
            yield return null;
        }
        // Rumble is cancelled once the duration has passed.
        MyController.CancelAllVibrations();
    }
}
