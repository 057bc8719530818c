/*
 * Picks the play key when the saved CurrentLevel is below 1 and the continue key otherwise, then
 * lets the base class translate it; e.g. CurrentLevel 0 shows play_button and 3 shows
 * continue_button.
 */
using UnityEngine;

public class LocalizedPlayContinueButtonText : LocalizedMenuText
{
    public string PlayKey = "play_button";
    public string ContinueKey = "continue_button";

    #region Functionality

    protected override void ChangeMyText()
    {
        if (Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.CurrentLevel < 1)
        {
            Key = PlayKey;
        } else
        {
            Key = ContinueKey;
        }

        base.ChangeMyText();
    }
    #endregion
}
