using UnityEngine;

/// <summary>
/// Runs when the title scene starts: hides the game GUI, sets the camera flag and opens the title
/// menu.
/// </summary>
public class TitleScreenManager : MonoBehaviour {
    // NOTE When we return to title screen we want this to reset
    private void Start() {
        if (GameplayGUIManager.Instance != null) GameplayGUIManager.Instance.HideGameGUI(true);

        if (Player_Manager.Instance != null && Player_Manager.Instance.Common.CameraRootAnimator != null) {
            Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.TITLE_SCREEN_ANIMATION, true);
        }

        if (Player_Manager.Instance != null) Player_Manager.Instance.Common.MenuManager.ActivateTitleScreen();

        if (Player_Manager.Instance != null) Player_Manager.Instance.ToggleLoadingManager(true); // This will only turn the loading manager on/off AFTER things have been initialized properly

        TA_PlayDeveloperCommentary.CURRENTLY_PLAYING_DEVELOPER_COMMENTARY = false;
        StaticHelperClass.InvokeGarbageCollector();
    }

    /// <summary>
    /// On leaving the title scene, clears the camera flag and resets player settings.
    /// </summary>
    private void OnDisable() {
        if (Player_Manager.Instance != null && Player_Manager.Instance.Common.CameraRootAnimator != null) {
            Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.TITLE_SCREEN_ANIMATION, false);
        }
        if (Player_Manager.Instance != null) Player_Manager.Instance.Common.ResetAllPlayerSettings(true, true);
    }
}
