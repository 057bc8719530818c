/*
 * Forwards the chosen achievement to the player's achievement manager when triggered and returns
 * no delay.
 */
using UnityEngine;

public class TA_TriggerAchievement : TriggerAction
{
    #region Variables (serialized)

    public AchievementData.AchievementName MyAchievementType;
    #endregion variables

    public override float Trigger()
    {
        Player_Manager.Instance.Common.AchievementManager.TriggerAchievement(MyAchievementType);
        return 0f;
    }
}
