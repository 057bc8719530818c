/*
 * Forwards button presses to the door found in the scene. If no door exists, it hides its button
 * and disables itself.
 */
using UnityEngine;

public class CatButtonPusher : MonoBehaviour
{
    public CatAchievementDoor CatDoor;
    public GameObject RogueButton;

    void Start()
    {
        CatDoor = FindObjectOfType<CatAchievementDoor>();

        if (CatDoor == null)
        {
            CustomDebug.LogError(string.Format("Error. Could not find {0}", CatDoor), DebugType.PlatformAPIs, this);

            RogueButton.SetActive(false);
            enabled = false;
        }
    }

    public void ButtonPush()
    {
        // Needed because a disabled component can still have public methods called on it.
        if (CatDoor == null) return;
        CatDoor.ToggleDoor();
    }
}
