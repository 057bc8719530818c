/*
 * Detaches the player body from any parent transform when triggered.
 */
using UnityEngine;

public class TA_SetPlayerParentToNull : TriggerAction {

    public override float Trigger() {

        Player_Manager.Instance.Common.PlayerBodyTransform.parent = null;

        return 0;
    }
}
