/*
 * Opens and closes a door through triggers and counts each opening. From the second opening on,
 * each opening rerolls whether the cat object is visible, with a one-in-ten chance. The open
 * trigger fires half a second after the sound.
 */
using UnityEngine;

public class CatAchievementDoor : MonoBehaviour
{
    public TriggerCall OpenDoorTrigger;
    public TriggerCall CloseDoorTrigger;
    public TA_PlaySounds PlaySounds;
    public Animator DoorAnimator;
    public GameObject CatToShow;

    public bool DoorIsOpen;

    [ReadOnly]
    public int OpenCount;
    const int MINIMUM_OPEN_COUNT = 2;

    float _delayBeforeOpeningDoor = 0.5f;

    void Start()
    {
        CatToShow.SetActive(false);
    }

    public void ToggleDoor()
    {
        // The door counts as open unless animator layer 0 is in the closing state, so any other
        // state, opening included, is treated as open.
        DoorIsOpen = CheckIfDoorIsOpen();

        if (DoorIsOpen)
        {
            CloseDoorTrigger.Trigger(false);
        }
        else
        {
            // The counter only grows, so after the second opening every later opening rolls again
            // and can hide a cat shown earlier.
            OpenCount++;
            PlaySounds.Trigger();

            if (OpenCount >= MINIMUM_OPEN_COUNT)
            {
                CalculateIfCatSurvived();
            }

            // Invoke looks the method up by its name string, so renaming OpenTheDoor breaks this
            // call without a compile error.
            Invoke("OpenTheDoor", _delayBeforeOpeningDoor);
        }
    }

    void OpenTheDoor()
    {
        OpenDoorTrigger.Trigger(false);
    }

    bool CheckIfDoorIsOpen()
    {
        return !DoorAnimator.GetCurrentAnimatorStateInfo(0).IsName("Anim_connection_door_closing");
    }

    void CalculateIfCatSurvived()
    {
        // 10% PERCENT CHANCE
        if (Random.Range(0, 10) == 0)
        {
            CatToShow.SetActive(true);
        }
        else
        {
            CatToShow.SetActive(false);
        }
    }
}
