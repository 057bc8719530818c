// Stand-in for Steamworks.Data.Achievement, DlcInformation and Screenshot (Facepunch.Steamworks): values over the stand-in's stats store.
using System;

namespace Steamworks.Data
{
    public struct Achievement
    {
        private readonly string _identifier;

        public Achievement(string name)
        {
            _identifier = name;
        }

        public string Name => _identifier;

        public bool State
        {
            get
            {
                DateTime? time;
                return SteamUserStats.s_achievements.TryGetValue(_identifier, out time) && time.HasValue;
            }
        }

        public DateTime? UnlockTime
        {
            get
            {
                DateTime? time;
                SteamUserStats.s_achievements.TryGetValue(_identifier, out time);
                return time;
            }
        }

        public bool Trigger(bool apply = true)
        {
            bool done = SteamUserStats.SetAchievement(_identifier, true);
            if (done && apply) SteamUserStats.StoreStats();
            return done;
        }

        public override string ToString() => _identifier;
    }

    public struct DlcInformation
    {
        public AppId AppId;
        public string Name;
        public bool Available;
    }

    public struct Screenshot
    {
    }
}
