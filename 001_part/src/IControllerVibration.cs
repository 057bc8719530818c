/// <summary>
/// A controller that VibrationManager drives (XboxVibration, MobileVibration).
/// </summary>
public interface IControllerVibration
{
    void Initialize();
    void CancelAllVibrations();
    /// <summary>
    /// Units and ranges of these values are left to each implementation.
    /// </summary>
    void ImpulseVibration(float strength, float duration);
    void CurveAnimation(float strength);
    void LandingVibration(float impact);
    /// <summary>
    /// Left and right strengths are passed separately, unlike the single strength of the other
    /// calls.
    /// </summary>
    void PhotonConnector(float leftStrength, float rightStrength);
    void ShadowSinking(float sinkingTimer);
    void PickupPortableObject();
    void PlaceDownPortableObject();
    void VaultingVibration();
}
