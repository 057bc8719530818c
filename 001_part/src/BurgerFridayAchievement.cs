/*
 * Adds a day-of-week check by the local clock to the base proximity condition.
 */
using System;
using UnityEngine;

public class BurgerFridayAchievement : CloseToObjectForAlongTimeAchievement
{
    public DayOfWeek ValidDay = DayOfWeek.Friday;

    protected override bool ConditionHasBeenMet()
    {
        return DateTime.Now.DayOfWeek == ValidDay && base.ConditionHasBeenMet();
    }
}
