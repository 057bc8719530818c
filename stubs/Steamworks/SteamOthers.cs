// Stand-in for Steamworks.SteamFriends, SteamUtils, SteamRemoteStorage and SteamScreenshots (Facepunch.Steamworks): overlay calls recorded, no cloud, screenshots on request.
using System;
using System.Collections.Generic;
using System.Globalization;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamFriends
    {
        public static readonly List<AppId> StoreOverlaysOpened = new List<AppId>();

        /// <summary>
        /// Only records the id in StoreOverlaysOpened; unlike Steam, no store overlay opens.
        /// </summary>
        public static void OpenStoreOverlay(AppId id)
        {
            StoreOverlaysOpened.Add(id);
        }

        internal static void Reset() => StoreOverlaysOpened.Clear();
    }

    public static class SteamUtils
    {
        public static uint SecondsSinceAppActive => SteamClient.IsValid ? (uint)(DateTime.UtcNow - SteamClient.InitTime).TotalSeconds : 0u;
        /// <summary>
        /// Gives the app's active time here, not the time since the user's last input as Steam
        /// reports it.
        /// </summary>
        public static uint SecondsSinceComputerActive => SecondsSinceAppActive;
        public static string IpCountry => RegionInfo.CurrentRegion.TwoLetterISORegionName == "IV" ? string.Empty : RegionInfo.CurrentRegion.TwoLetterISORegionName;
        public static bool IsSteamInBigPictureMode => false;
    }

    public static class SteamRemoteStorage
    {
        public static bool IsCloudEnabledForAccount { get; set; }
        public static bool IsCloudEnabledForApp { get; set; }
        public static bool IsCloudEnabled => IsCloudEnabledForAccount && IsCloudEnabledForApp;

        internal static void Reset()
        {
            IsCloudEnabledForAccount = false;
            IsCloudEnabledForApp = false;
        }
    }

    public static class SteamScreenshots
    {
        public static event Action<Screenshot> OnScreenshotReady;

        // As the Steam overlay's screenshot key: a screenshot is taken and reported.
        public static void TriggerScreenshot()
        {
            if (!SteamClient.IsValid) return;
            OnScreenshotReady?.Invoke(new Screenshot());
        }

        internal static void Reset()
        {
            OnScreenshotReady = null;
        }
    }
}
