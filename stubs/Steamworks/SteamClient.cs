// Stand-in for Steamworks.SteamClient, AppId and SteamId (Facepunch.Steamworks): a sign-in service that signs in a stand-in user.
using System;

namespace Steamworks
{
    public struct AppId
    {
        public uint Value;

        public static implicit operator AppId(uint value) => new AppId { Value = value };

        public override string ToString() => Value.ToString();
    }

    public struct SteamId
    {
        public ulong Value;

        public static implicit operator SteamId(ulong value) => new SteamId { Value = value };

        public override string ToString() => Value.ToString();
    }

    public static class SteamClient
    {
        // The stand-in user; a test may change them before Init, or make Init fail as with no Steam running.
        public static string StandInName = "StandInUser";
        public static ulong StandInSteamId = 76561197960265729UL;
        public static bool InitFails;

        public static bool IsValid { get; private set; }
        public static string Name => IsValid ? StandInName : null;
        public static SteamId SteamId => IsValid ? StandInSteamId : 0UL;
        public static int CallbackRuns { get; private set; }

        internal static DateTime InitTime;

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            if (InitFails) throw new Exception("Steam is not running");
            IsValid = true;
            InitTime = DateTime.UtcNow;
        }

        // Started from Steam already: no restart is needed.
        public static bool RestartAppIfNecessary(uint appid) => false;

        public static void RunCallbacks()
        {
            if (IsValid) CallbackRuns++;
        }

        public static void Shutdown()
        {
            IsValid = false;
        }

        // Fresh start for tests: signed out, nothing owned, no stats, achievements or recorded calls.
        public static void Reset()
        {
            IsValid = false;
            InitFails = false;
            CallbackRuns = 0;
            SteamApps.Reset();
            SteamUserStats.Reset();
            SteamFriends.Reset();
            SteamRemoteStorage.Reset();
            SteamScreenshots.Reset();
        }
    }
}
