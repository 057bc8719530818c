using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionButton : MonoBehaviour
{
    public Button MyLevelSelectionButton;
    private void OnEnable()
    {
        if (Player_Manager.Instance == null || MyLevelSelectionButton == null)//Doesn't exist in the Testing scene
        {
            return;
        }

        // The button becomes clickable once HighestUnlockedLevel reaches 1. The check runs again
        // every time the object is enabled.
        if (Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.HighestUnlockedLevel < 1)//Not interactable when not enough levels were unlocked
        {
            MyLevelSelectionButton.interactable = false;
        }
        else
        {
            MyLevelSelectionButton.interactable = true;
        }
    }
}
