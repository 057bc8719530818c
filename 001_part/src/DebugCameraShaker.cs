/*
 * Steps the attached TA_CameraShake through increasing shake levels with PageUp and stops it with
 * PageDown. Each change sets a shake type and amount on the component and then triggers it.
 */
using UnityEngine;

[RequireComponent(typeof(TA_CameraShake))]
public class DebugCameraShaker : MonoBehaviour
{
    public int NumberOfShakingLevels = 4;
    public float ShakingMultiplier = 0.1f;
    public float ShakingDuration = 50;
    /// <summary>
    /// PageUp raises the level; PageDown resets it to zero.
    /// </summary>
    KeyCode _startShaking = KeyCode.PageUp, _stopShaking = KeyCode.PageDown;

    TA_CameraShake _myCameraShaker;
    int _shakeIndex;

    void Start()
    {
        _myCameraShaker = GetComponent<TA_CameraShake>();
        // The duration is copied once here, so later changes to ShakingDuration have no effect.
        _myCameraShaker.Duration = ShakingDuration;
    }

    void Update()
    {
        if (Input.GetKeyDown(_startShaking))
            ToggleShake();
        else if (Input.GetKeyDown(_stopShaking))
            ToggleShake(true);
    }

    /// <summary>
    /// With 4 levels and a multiplier of 0.1, successive presses give 0.1, 0.2 and 0.3, then wrap
    /// to 0 and stop. Returns the applied amount as text.
    /// </summary>
    public string ToggleShake(bool stopShaking = false)
    {
        if (stopShaking)
            _shakeIndex = 0;
        else
            _shakeIndex++;

        if (_shakeIndex >= NumberOfShakingLevels)
            _shakeIndex = 0;

        if (_shakeIndex == 0)
        {
            _myCameraShaker.MyShakeType = TA_CameraShake.ShakeType.StopShake;
            _myCameraShaker.ShakeAmount = 0;
        }
        else
        {
            _myCameraShaker.MyShakeType = TA_CameraShake.ShakeType.StartShake;
            _myCameraShaker.ShakeAmount = ShakingMultiplier * _shakeIndex;
        }

        _myCameraShaker.Trigger();

        return _myCameraShaker.ShakeAmount.ToString();
    }
}
