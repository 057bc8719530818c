/*
 * Plays FMOD one-shot sounds for menu input. Hovering over or selecting an element plays the
 * navigation event, and submitting or clicking plays the submit event. A static flag silences
 * every instance at once while it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FMOD.Studio;
using FMODUnity;

/* Custom event to play UI menu navigation and submission sounds */
public class UISoundEvent : MonoBehaviour, ISelectHandler, IPointerEnterHandler, ISubmitHandler, IPointerClickHandler
{
    /* Parameters */
    [EventRef]
    public string NavigationEvent = "event:/UI_NoReverb/MenuNavigation";
    [EventRef]
    public string SubmitEvent = "event:/UI_NoReverb/MenuSubmit";

    public static float NavigationPitch = 0.0f;
    public static float NavigationPitchIncreaseStep = 1.0f;
    public static readonly float NAVIGATION_MAX_PITCH = 12.0f;

    public static float SubmitPitch = 0.0f;
    public static float SubmitPitchIncreaseStep = 1.0f;
    public static readonly float SUBMIT_MAX_PITCH = 12.0f;

    public static bool SELECTING_VIA_LOST_FOCUS = false; // Setting to disable sound for that 1 frame (lost focus then immediately gained focus)

    private static readonly string PITCH_PARAMETER_NAME = "UIPitch";
    private static readonly string VOLUME_PARAMETER_NAME = "UIVolume";

    public enum MenuSoundType
    {
        Navigation = 0,
        Submit = 1,
        Cancel = 2,
    }

    /* Polymorphism */
    public void OnPointerEnter(PointerEventData eventData)
    {
        PlaySound(MenuSoundType.Navigation);
    }
    /// <summary>
    /// Keyboard or gamepad selection and mouse hover both lead to the same navigation sound.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        PlaySound(MenuSoundType.Navigation);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        PlaySound(MenuSoundType.Submit);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        PlaySound(MenuSoundType.Submit);
    }

    /* Main event - Selects UI element */
    private void PlaySound(MenuSoundType soundType)
    {
        // Static, so setting it once mutes all UISoundEvent components.
        if (SELECTING_VIA_LOST_FOCUS)
        {
            return;
        }

        string eventToUse = "";

        switch (soundType)
        {
            case MenuSoundType.Navigation:
                eventToUse = NavigationEvent;
                break;

            case MenuSoundType.Submit:
                eventToUse = SubmitEvent;
                break;

            case MenuSoundType.Cancel:
                break;

            default:
                break;
        }

        // Each call makes a new instance; releasing right after start lets FMOD free it once the
        // sound finishes, so nothing has to be stopped or kept.
        EventInstance menuSoundInstance = RuntimeManager.CreateInstance(eventToUse);
        menuSoundInstance.start();
        menuSoundInstance.release();
    }
}
