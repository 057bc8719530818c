/*
 * Shows an on-screen joystick when play starts from the title screen or a scene is loaded from the
 * list. It creates the joystick from the prefab on first use and only reactivates that instance
 * afterwards.
 */
using UnityEngine;

public class VirtualJoystickManager : MonoBehaviour
{
    // PREFABS
    public GameObject VirtualJoyStickPrefab;

    // SWITCH FLAGS
    public bool VirtualJoystickEnabled { get; private set; }

    // VIRTUAL JOYSTICK
    private GameObject _virtualJoystick;

    // EVENTS
    private void OnEnable()
    {
        MenuManager.OnPlayGameFromTitleScreen += PlatformSpecificStartFunctionality;
        GameplayChanger.OnLoadingSceneManuallyFromList += PlatformSpecificStartFunctionality;
    }

    private void OnDisable()
    {
        MenuManager.OnPlayGameFromTitleScreen -= PlatformSpecificStartFunctionality;
        GameplayChanger.OnLoadingSceneManuallyFromList -= PlatformSpecificStartFunctionality;
    }

    // VIRTUAL JOYSTICK
    private void PlatformSpecificStartFunctionality()
    {
        ToggleVirtualJoystick(true);
    }

    public void ToggleVirtualJoystick(bool enable)
    {
        if (enable)
        {
            // Only the first enable instantiates, and later calls reuse the same instance, so
            // repeated starts do not duplicate it.
            if (_virtualJoystick == null)
            {
                _virtualJoystick = Instantiate(VirtualJoyStickPrefab);
            }
            else
            {
                _virtualJoystick.SetActive(true);
            }
        }
        else if (!enable && _virtualJoystick != null)
        {
            _virtualJoystick.SetActive(false);
        }

        // The flag follows the request even when nothing was created; for example, disabling
        // before first use just sets it false.
        VirtualJoystickEnabled = enable;
    }    
}
