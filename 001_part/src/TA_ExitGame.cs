/*
 * Quits the application; Unity ignores Application.Quit while running in the Editor.
 */
using UnityEngine;

public class TA_ExitGame : TriggerAction {

    public override float Trigger() {
        Application.Quit();
        return 0;
    }
}
