/*
 * Keeps the static DeveloperCommentaryEnabled flag, the menu toggle, the menu's commentary object
 * and every registered commentary in step. Enabling also sets the commentary volume to 1;
 * disabling leaves the volume as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DeveloperCommentaryManager : MonoBehaviour
{
    public static bool DeveloperCommentaryEnabled;

    public Toggle DeveloperCommentaryToggler;

    private AudioChanger _audioChanger;

    private void Start()
    {
        DeveloperCommentaryToggler.onValueChanged.AddListener(EnableDeveloperCommentary);
        _audioChanger = FindObjectOfType<AudioChanger>();
    }

    public void EnableDeveloperCommentary(bool enable)
    {
        // When called from code with a new value, this assignment fires onValueChanged and the
        // method runs once more. The nested call changes nothing further.
        DeveloperCommentaryToggler.isOn = enable;
        DeveloperCommentaryEnabled = enable;
        Player_Manager.Instance.Common.MenuManager.DeveloperCommentaryParent.SetActive(DeveloperCommentaryEnabled);

        if (_audioChanger != null & enable)
        {
            _audioChanger.SetDeveloperCommentaryVolume(1);
        }

        for (int i = 0; i < TA_PlayDeveloperCommentary.DeveloperCommentaries.Count; i++)
        {
            if (TA_PlayDeveloperCommentary.DeveloperCommentaries[i] != null)
                TA_PlayDeveloperCommentary.DeveloperCommentaries[i].ToggleMe(enable);
        }
    }
}
