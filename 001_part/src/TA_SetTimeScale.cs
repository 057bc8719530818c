/*
 * Sets Unity's global Time.timeScale to NewTimeScale when triggered.
 */
using FullInspector;
using UnityEngine;

public class TA_SetTimeScale : TriggerAction {
    public float NewTimeScale = 1;
    public override float Trigger() {
        Time.timeScale = NewTimeScale;
        return 0;
    }
}
