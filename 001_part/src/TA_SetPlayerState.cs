/*
 * Converts the StateToChangeTo string to a Type and tells the player manager to switch to that
 * state.
 */
using System;

public class TA_SetPlayerState : TriggerAction {
    public string StateToChangeTo;


    public override float Trigger() {


        Type type = StaticHelperClass.ConvertStringToType(StateToChangeTo);

        Player_Manager.Instance.SetState(type, null);

        return 0;
    }
}
