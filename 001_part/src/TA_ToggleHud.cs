/*
 * Shows or hides the gameplay HUD through GameplayGUIManager, depending on HideHud.
 */
using FullInspector;
using UnityEngine;

public class TA_ToggleHud : TriggerAction {
    public bool HideHud;
    public override float Trigger() {
        GameplayGUIManager.Instance.HideGameGUI(HideHud);
        return 0;
    }
}
