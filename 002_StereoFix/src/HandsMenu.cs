/*
 * Turns wand input into navigation for the game's menus. Tick clears the held state whenever the
 * menu is closed or Hands.MenuReady is false. Otherwise, if the EventSystem has a selected object,
 * it sends that object a move event from the menu axis and a submit event from the interact bind.
 * s_held and s_repeatAt make a held direction repeat, and s_submitHeld limits submit to one event
 * per press.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

namespace StereoFix
{
    // Drives the game's menus from the wands: move and submit events are sent to
    // the EventSystem's selected object.
    internal static class HandsMenu
    {
        private const float Threshold = 0.3f;
        private const float FirstRepeatSeconds = 0.5f;
        private const float RepeatSeconds = 0.2f;

        private static MoveDirection s_held = MoveDirection.None;
        private static float s_repeatAt;
        private static bool s_submitHeld;

        public static void Tick(bool menuOpen)
        {
            if (!menuOpen || !Hands.MenuReady())
            {
                // Clearing here means a direction or bind still held when the menu reopens counts
                // as a fresh press.
                s_held = MoveDirection.None;
                s_submitHeld = false;
                return;
            }

            EventSystem events = EventSystem.current;
            GameObject selected = events != null ? events.currentSelectedGameObject : null;
            if (selected == null)
            {
                return;
            }

            Move(events, selected);
            Submit(events, selected);
        }

        // Move events repeat like a held key: the first one at once, the next after
        // a delay, then faster while held.
        private static void Move(EventSystem events, GameObject selected)
        {
            Vector2 axis = HandsInput.MenuAxis();
            MoveDirection direction = Direction(axis);
            if (direction == MoveDirection.None)
            {
                s_held = MoveDirection.None;
                return;
            }

            float now = Time.unscaledTime;
            // Holding Up from time 0 sends moves at 0, 0.5, 0.7, 0.9 and so on.
            if (direction == s_held)
            {
                if (now < s_repeatAt)
                {
                    return;
                }
                s_repeatAt = now + RepeatSeconds;
            }
            else
            {
                // A new direction, such as Up turning to Right, moves at once and restarts the 0.5
                // s delay.
                s_held = direction;
                s_repeatAt = now + FirstRepeatSeconds;
            }

            AxisEventData data = new AxisEventData(events);
            data.moveDir = direction;
            data.moveVector = axis;
            ExecuteEvents.Execute(selected, data, ExecuteEvents.moveHandler);
        }

        // The interact bind on the pointing hand submits, once per press.
        private static void Submit(EventSystem events, GameObject selected)
        {
            bool pressed = HandsInput.Held(HandsConfig.BindInteract, true);
            if (pressed && !s_submitHeld)
            {
                ExecuteEvents.Execute(selected, new BaseEventData(events), ExecuteEvents.submitHandler);
            }
            // Stored every tick, so submit fires again only after a release.
            s_submitHeld = pressed;
        }

        private static MoveDirection Direction(Vector2 pad)
        {
            if (pad.magnitude < Threshold)
            {
                return MoveDirection.None;
            }
            // Ties go vertical: (0.3, 0.3) has magnitude 0.42, above the threshold, and gives Up.
            if (Mathf.Abs(pad.y) >= Mathf.Abs(pad.x))
            {
                return pad.y > 0f ? MoveDirection.Up : MoveDirection.Down;
            }
            return pad.x > 0f ? MoveDirection.Right : MoveDirection.Left;
        }
    }
}
