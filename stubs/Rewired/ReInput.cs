// Stand-in for Rewired.ReInput (Rewired input library): the players and the connected controllers, fed by the host or a test.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady = true;

        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        public static ControllerHelper controllers { get; private set; } = new ControllerHelper();

        // The frame readers are in.
        internal static long CurrentFrame => UnityEngine.Time.frameCount;

        public static void Reset()
        {
            isReady = true;
            players = new PlayerHelper();
            controllers = new ControllerHelper();
        }

        public class PlayerHelper
        {
            private readonly List<Player> _players = new List<Player>();

            // Player ids start at 0; a player is made the first time its id is asked for.
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0) return null;
                while (_players.Count <= playerId)
                    _players.Add(new Player());
                return _players[playerId];
            }
        }

        public class ControllerHelper
        {
            public readonly Controller Keyboard = new Controller(ControllerType.Keyboard, 0, "Keyboard", 512, 0);
            public readonly Mouse Mouse = new Mouse();
            private readonly List<Joystick> _joysticks = new List<Joystick>();

            internal Controller lastActiveController;

            public IList<Joystick> Joysticks => _joysticks;

            public void AddJoystick(Joystick joystick) => _joysticks.Add(joystick);

            public Controller GetLastActiveController() => lastActiveController;

            public bool GetAnyButtonDown(ControllerType type)
            {
                switch (type)
                {
                    case ControllerType.Keyboard: return Keyboard.GetAnyButtonDown();
                    case ControllerType.Mouse: return Mouse.GetAnyButtonDown();
                    case ControllerType.Joystick:
                        foreach (Joystick joystick in _joysticks)
                            if (joystick.GetAnyButtonDown()) return true;
                        return false;
                }
                return false;
            }
        }
    }
}
