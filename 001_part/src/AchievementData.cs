/// <summary>
/// Turns each AchievementName value into a string identifier through a switch, and falls back to an
/// empty string for any value without a case. The STAT_VERSION constant sits beside it as a fixed
/// string key whose value is its own name.
/// </summary>
public static class AchievementData
{
    public static readonly string STAT_VERSION = "STAT_VERSION";

    /// <summary>
    /// Members get implicit integer values in declaration order, so NoPictures is 0 and Baptized is
    /// 26. Inserting or reordering members changes the numbers of every later member, which matters
    /// wherever these values are stored or cast as integers.
    /// </summary>
    public enum AchievementName
    {
        NoPictures,
        DieHard,
        PickingUpTheFirstLamp,
        PickingUpTheFirstPhotonConnector,
        SeeingTheCoreForTheFirstTime,
        ThanksForTesting,
        KickingTrashBin,
        SpeedrunCornerBrokenFan,
        MovingWall,
        BurgerFriday,
        CoffeeManiac,
        VashtaNerada,
        BridgeCollapsed,
        BehindTheScenes,
        BackOnTrack,
        FasterThanLight,
        PhotonFunHour,
        CakeIsAlive,
        GameFinished,
        CatButtonPush,
        TryingToDisableShadows,
        ContractWork,
        DanishVO,
        LookIntoCamera,
        FoundLux,
        PayingToll,
		Baptized
    }

    /// <summary>
    /// Each case returns the member's own identifier text, so for every declared member the result
    /// equals a.ToString(). A new enum member needs its own case here, or it maps to the empty
    /// fallback below.
    /// </summary>
    public static string GetAchievementName(AchievementName a)
    {
        switch(a)
        {
            case AchievementName.NoPictures:
                return "NoPictures";

            case AchievementName.DieHard:
                return "DieHard";

            case AchievementName.PickingUpTheFirstLamp:
                return "PickingUpTheFirstLamp";

            case AchievementName.PickingUpTheFirstPhotonConnector:
                return "PickingUpTheFirstPhotonConnector";

            case AchievementName.SeeingTheCoreForTheFirstTime:
                return "SeeingTheCoreForTheFirstTime";

            case AchievementName.ThanksForTesting:
                return "ThanksForTesting";

            case AchievementName.KickingTrashBin:
                return "KickingTrashBin";

            case AchievementName.SpeedrunCornerBrokenFan:
                return "SpeedrunCornerBrokenFan";

			case AchievementName.MovingWall:
				return "MovingWall";

            case AchievementName.BurgerFriday:
                return "BurgerFriday";

            case AchievementName.CoffeeManiac:
                return "CoffeeManiac";

            case AchievementName.VashtaNerada:
                return "VashtaNerada";

            case AchievementName.BridgeCollapsed:
                return "BridgeCollapsed";

            case AchievementName.BehindTheScenes:
                return "BehindTheScenes";

            case AchievementName.BackOnTrack:
                return "BackOnTrack";

            case AchievementName.FasterThanLight:
                return "FasterThanLight";

            case AchievementName.PhotonFunHour:
                return "PhotonFunHour";

            case AchievementName.CakeIsAlive:
                return "CakeIsAlive";

            case AchievementName.GameFinished:
                return "GameFinished";

            case AchievementName.CatButtonPush:
                return "CatButtonPush";

            case AchievementName.TryingToDisableShadows:
                return "TryingToDisableShadows";

            case AchievementName.ContractWork:
                return "ContractWork";

            case AchievementName.DanishVO:
                return "DanishVO";

            case AchievementName.LookIntoCamera:
                return "LookIntoCamera";

            case AchievementName.FoundLux:
                return "FoundLux";

            case AchievementName.PayingToll:
                return "PayingToll";

			case AchievementName.Baptized:
				return "Baptized";
        }

        // Reached only by a value with no case, such as a cast like (AchievementName)99. Callers
        // get an empty string rather than an exception.
        return "";
    }
}
