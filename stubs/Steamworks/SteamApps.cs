// Stand-in for Steamworks.SteamApps (Facepunch.Steamworks): ownership and DLC answer unpaid unless a test sets them.
using System;
using System.Collections.Generic;
using Steamworks.Data;

namespace Steamworks
{
    public static class SteamApps
    {
        private static readonly List<DlcInformation> s_dlcs = new List<DlcInformation>();

        public static string GameLanguage { get; set; } = "english";
        public static bool IsSubscribed { get; set; }
        public static bool IsSubscribedFromFreeWeekend { get; set; }
        public static bool IsSubscribedFromFamilySharing { get; set; }
        public static int BuildId { get; set; }
        public static string CurrentBetaName { get; set; }
        public static SteamId AppOwner => SteamClient.SteamId;

        // Test-only: mark a DLC as bought and installed (or not).
        public static void SetDlcInstalled(AppId id, bool installed, string name = "")
        {
            s_dlcs.RemoveAll(d => d.AppId.Value == id.Value);
            s_dlcs.Add(new DlcInformation { AppId = id, Name = name, Available = installed });
        }

        public static bool IsDlcInstalled(AppId id)
        {
            if (!SteamClient.IsValid) return false;
            foreach (DlcInformation dlc in s_dlcs)
                if (dlc.AppId.Value == id.Value) return dlc.Available;
            return false;
        }

        public static IEnumerable<DlcInformation> DlcInformation() => s_dlcs.ToArray();

        // Nothing was bought: the Unix epoch, as an unset purchase time.
        public static DateTime PurchaseTime(AppId id) => new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal static void Reset()
        {
            s_dlcs.Clear();
            GameLanguage = "english";
            IsSubscribed = false;
            IsSubscribedFromFreeWeekend = false;
            IsSubscribedFromFamilySharing = false;
            BuildId = 0;
            CurrentBetaName = null;
        }
    }
}
