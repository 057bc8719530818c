/*
 * Turns gameplay events into rumble on the Rewired player's two motors through
 * StereoFix.HandsHaptics. Initialize must run first: until it stores the Rewired player, every
 * method returns without doing anything. Each strength is scaled by the saved VibrationStrength
 * setting. One-off events send timed pulses through Vibrate, while curve-driven and ongoing
 * effects use VibrateContinuous with no duration. Several events pick a random power factor from
 * an inspector range, so repeated rumbles differ slightly.
 */
using Rewired;
using UnityEngine;

public class XboxVibration : MonoBehaviour, IControllerVibration
{
    /// <summary>
    /// Motor indexes passed to HandsHaptics; every vibrating method sends a value to both.
    /// </summary>
    private const int LEFT_MOTOR_ID = 0;
    private const int RIGHT_MOTOR_ID = 1;

    private Player _player;
    private Joystick _joystick;

    /// <summary>
    /// SinkingVibrationCurve maps the sinking timer passed to ShadowSinking to a base strength,
    /// which the settings value then scales.
    /// </summary>
    [Header("Shadow Sinking")]
    public AnimationCurve SinkingVibrationCurve;
    [Header("Landing")]
    public float LandingMinimunThreshold = 10f;
    [Range(0f, 1f)]
    public float LandingMaxVibration = 0.2f;
    /// <summary>
    /// Input range for ValueMapper in LandingVibration; its x is the mapping start and is separate
    /// from the threshold, so by default the smallest landing that vibrates is 10, not 0.
    /// </summary>
    public Vector2 LandingImpactMinMaxRange = new Vector2(0f, 18f);
    public Vector2 LandingPowerMultiplier = new Vector2(0.9f, 1.1f);
    public Vector2 LandingDurationMinMax = new Vector2(0.1f, 0.3f);
    /// <summary>
    /// PhotonConnetorVibrationCurve is evaluated separately for the left and right strengths passed
    /// to PhotonConnector.
    /// </summary>
    [Header("Photon Connector")]
    public AnimationCurve PhotonConnetorVibrationCurve;
    /// <summary>
    /// Pickup and place-down each send one pulse lasting their own duration, scaled by a random
    /// factor from their multiplier range.
    /// </summary>
    [Header("Pickup/placedown portable object")]
    [Range(0f, 1f)]
    public float PickupPower = 0.1f;
    [Range(0f, 1f)]
    public float PickupDuration = 0.1f;
    [Range(0f, 1f)]
    public float PlaceDownPower = 0.1f;
    [Range(0f, 1f)]
    public float PlaceDownDuration = 0.1f;
    public Vector2 PickupPowerMultiplier = new Vector2(0.9f, 1.1f);
    public Vector2 PlaceDownPowerMultiplier = new Vector2(0.9f, 1.1f);

    /// <summary>
    /// Unlike the pickup values, VaultingVibrationPower has no Range limit, and it is sent as
    /// continuous rumble.
    /// </summary>
    [Header("Vaulting")]
    public float VaultingVibrationPower = 0.2f;
    public Vector2 VaultingPowerMultiplier = new Vector2(0.8f, 1.2f);

    public void Initialize()
    {
        // Stores the Rewired player whose controller receives every vibration; a null result
        // leaves all methods doing nothing.
        _player = Player_Manager.Instance.Common.PlayerInput.GetRewiredPlayer();
    }

    public void CancelAllVibrations()
    {
        if (_player == null) return;

        StereoFix.HandsHaptics.StopVibration(_player);
    }

    public void ImpulseVibration(float strength, float duration)
    {
        if (_player == null) return;

        // Caller strength times the saved setting; for example, 0.5 with a setting of 0.8 sends
        // 0.4 to each motor for the given duration.
        float userStrength = strength * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;
         
        StereoFix.HandsHaptics.Vibrate(_player, LEFT_MOTOR_ID, userStrength, duration);
        StereoFix.HandsHaptics.Vibrate(_player, RIGHT_MOTOR_ID, userStrength, duration);
    }

    public void CurveAnimation(float strength)
    {
        if (_player == null) return;

        // Same scaling as ImpulseVibration, but sent through VibrateContinuous with no duration.
        float userStrength = strength * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;

        StereoFix.HandsHaptics.VibrateContinuous(_player, LEFT_MOTOR_ID, userStrength);
        StereoFix.HandsHaptics.VibrateContinuous(_player, RIGHT_MOTOR_ID, userStrength);
    }

    // landing vibration
    public void LandingVibration(float impact)
    {
        if (_player == null) return;
        // With the default threshold, impacts below 10 return here, so a small hop makes no
        // rumble.
        if (impact < LandingMinimunThreshold) return;

        // Make sure the impact won't go over the max range
        impact = Mathf.Min(impact, LandingImpactMinMaxRange.y);

        // Duration
        float duration = StaticHelperClass.ValueMapper(impact, LandingImpactMinMaxRange.x, LandingImpactMinMaxRange.y, LandingDurationMinMax.x, LandingDurationMinMax.y);

        // Calculate strength
        float baseVibration = StaticHelperClass.ValueMapper(impact, LandingImpactMinMaxRange.x, LandingImpactMinMaxRange.y, 0f, LandingMaxVibration);

        // Randomize
        float randomMultiplier = UnityEngine.Random.Range(LandingPowerMultiplier.x, LandingPowerMultiplier.y);

        // Finish and send
        float finalVibration = baseVibration * randomMultiplier * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;
        // Final strength is the mapped base, times a random factor of 0.9 to 1.1 by default, times
        // the saved setting; the duration gets neither factor.
        StereoFix.HandsHaptics.Vibrate(_player, LEFT_MOTOR_ID, finalVibration, duration);
        StereoFix.HandsHaptics.Vibrate(_player, RIGHT_MOTOR_ID, finalVibration, duration);
    }

    // Photon Connector
    public void PhotonConnector(float leftStrength, float rightStrength)
    {
        if (_player == null) return;

        // Each motor gets its own curve value, left from leftStrength and right from
        // rightStrength, both scaled by the setting.
        float vibration = PhotonConnetorVibrationCurve.Evaluate(leftStrength) * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;
        StereoFix.HandsHaptics.VibrateContinuous(_player, LEFT_MOTOR_ID, vibration);
        StereoFix.HandsHaptics.VibrateContinuous(_player, RIGHT_MOTOR_ID, PhotonConnetorVibrationCurve.Evaluate(rightStrength) * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength);
    }

    public void ShadowSinking(float sinkingTimer)
    {
        if (_player == null) return;

        // The curve gives a level for the given timer value, and both motors get the same value.
        float vibrationStrength = SinkingVibrationCurve.Evaluate(sinkingTimer) * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;
        StereoFix.HandsHaptics.VibrateContinuous(_player, LEFT_MOTOR_ID, vibrationStrength);
        StereoFix.HandsHaptics.VibrateContinuous(_player, RIGHT_MOTOR_ID, vibrationStrength);
    }

    public void PickupPortableObject()
    {
        if (_player == null) return;

        float powerMultiplier = UnityEngine.Random.Range(PickupPowerMultiplier.x, PickupPowerMultiplier.y);
        // Example with defaults: a power of 0.1, a setting of 1 and a roll of 1.05 give 0.105 on
        // each motor for 0.1 s.
        float vibrationStrength = PickupPower * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength * powerMultiplier;
        StereoFix.HandsHaptics.Vibrate(_player, LEFT_MOTOR_ID, vibrationStrength, PickupDuration);
        StereoFix.HandsHaptics.Vibrate(_player, RIGHT_MOTOR_ID, vibrationStrength, PickupDuration);
    }

    public void PlaceDownPortableObject()
    {
        if (_player == null) return;

        float powerMultiplier = UnityEngine.Random.Range(PlaceDownPowerMultiplier.x, PlaceDownPowerMultiplier.y);
        float vibrationStrength = PlaceDownPower * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength * powerMultiplier;
        StereoFix.HandsHaptics.Vibrate(_player, LEFT_MOTOR_ID, vibrationStrength, PlaceDownDuration);
        StereoFix.HandsHaptics.Vibrate(_player, RIGHT_MOTOR_ID, vibrationStrength, PlaceDownDuration);
    }

    public void VaultingVibration()
    {
        if (_player == null) return;

        float powerMultiplier = UnityEngine.Random.Range(VaultingPowerMultiplier.x, VaultingPowerMultiplier.y);
        // With the defaults this gives 0.16 to 0.24 times the setting, sent as continuous rumble
        // rather than a timed pulse.
        float vibrationStrength = VaultingVibrationPower * Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength * powerMultiplier;
        StereoFix.HandsHaptics.VibrateContinuous(_player, LEFT_MOTOR_ID, vibrationStrength);
        StereoFix.HandsHaptics.VibrateContinuous(_player, RIGHT_MOTOR_ID, vibrationStrength);
    }
}
