/*
 * While enabled, it listens to MenuManager's pause event and deactivates the listed objects when
 * the menu opens. It reactivates them when the menu closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchControlManager : MonoBehaviour
{
    public List<GameObject> ObjectsToToggleOnPauseMenu;

    void OnEnable()
    {
        MenuManager.OnPauseMenu += ToggleTouchControls;
    }

    void OnDisable()
    {
        // Unsubscribing keeps the static event from calling this component after it is disabled or
        // destroyed.
        MenuManager.OnPauseMenu -= ToggleTouchControls;
    }

    void ToggleTouchControls(bool menuEnabled)
    {
        for (int i = 0; i < ObjectsToToggleOnPauseMenu.Count; i++)
        {
            ObjectsToToggleOnPauseMenu[i].SetActive(!menuEnabled);
        }
    }
}
