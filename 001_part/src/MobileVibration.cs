/*
 * Implements the controller vibration interface with empty bodies, so initialization, every
 * vibration request and cancellation do nothing; a VibrationManager using this as its MyController
 * produces no rumble through it.
 */
using UnityEngine;

public class MobileVibration : MonoBehaviour, IControllerVibration
{
    public void CancelAllVibrations()
    {
    }

    public void CurveAnimation(float strength)
    {
    }

    public void ImpulseVibration(float strength, float duration)
    {
    }

    public void Initialize()
    {
    }

    public void LandingVibration(float impact)
    {
    }

    public void PhotonConnector(float leftStrength, float rightStrength)
    {
    }

    public void PickupPortableObject()
    {
    }

    public void PlaceDownPortableObject()
    {
    }

    public void ShadowSinking(float sinkingTimer)
    {
    }

    public void VaultingVibration()
    {
    }
}
