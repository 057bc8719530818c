/*
 * Activates, deactivates or toggles the GameObjects of a set of CrystalBall components through
 * StaticHelperClass.ToggleGameObject. The set is either assigned or searched from the whole scene
 * on each trigger.
 */
using UnityEngine;

public class TA_ToggleMothersAndConnectors : TriggerAction {

    public TA_ToggleGameObject.ActiveState SetObjectsTo = TA_ToggleGameObject.ActiveState.Toggle;
    public CrystalBall[] CrystalBallsToToggle;
    public bool FindAllInSceneAutomatically;

    public override float Trigger() {

        if (FindAllInSceneAutomatically) {
            // FindObjectsOfType returns only active CrystalBalls, so balls that were deactivated
            // earlier are not found to switch back on.
            CrystalBallsToToggle = FindObjectsOfType<CrystalBall>();
        }
        ToggleMothersAndConnectors();
        return 0;
    }

    void ToggleMothersAndConnectors() {
        for(int i = 0; i < CrystalBallsToToggle.Length; i++) {
            StaticHelperClass.ToggleGameObject(CrystalBallsToToggle[i].gameObject, SetObjectsTo);
        }
    }
}
