using Rewired;
using UnityEngine;
using UnityEngine.XR;

namespace StereoFix
{
    // Rewired's actions do not see the wands, so their buttons, trackpads and
    // positions are read from Unity's XR layer directly, once a frame.
    internal static class HandsInput
    {
        // What a configured key can be.
        internal const int BindNone = 0;
        internal const int BindTrigger = 1;
        internal const int BindGrip = 2;
        internal const int BindPrimary = 3;
        internal const int BindSecondary = 4;
        internal const int BindPadClick = 5;

        /// <summary>
        /// One wand's reading for one frame. A default State reads as away with everything
        /// released.
        /// </summary>
        internal struct State
        {
            public bool Active;
            public bool Trigger;
            public bool Grip;
            public bool Primary;
            public bool Secondary;
            public bool PadClick;
            public bool PadTouch;
            public Vector2 Pad;

            // The tracked position, compared frame to frame with the pad and touch:
            // while none of them changes, StillSince stays where it was.
            public Vector3 Position;
            public float StillSince;
            public bool Trackpad;

            public bool Get(int bind)
            {
                switch (bind)
                {
                    case BindTrigger: return Trigger;
                    case BindGrip: return Grip;
                    case BindPrimary: return Primary;
                    case BindSecondary: return Secondary;
                    case BindPadClick: return PadClick;
                    default: return false;
                }
            }

            public bool Any()
            {
                // A resting thumb (PadTouch) counts as use, so it keeps the wands the current
                // controller. Movement of the wand alone does not.
                return Trigger || Grip || Primary || Secondary || PadClick || PadTouch;
            }
        }

        private static State s_left;
        private static State s_right;
        private static State s_leftPrevious;
        private static State s_rightPrevious;
        private static Vector2 s_lastMove;
        private const float CentreRadius = 0.3f; // a finger left off-centre: not selecting, not recentring

        // How long a wand may sit still with its touch reported before it is
        // ignored, as it is when the controller is switched off: a resting thumb
        // still moves it.
        private const float StaleSeconds = 1f;
        private static bool s_stale;

        // The pad centre clicked for this long recentres (HeightFix.Recenter). The
        // hold is measured on unscaled time so the recentre works in menus too.
        private const float RecenterHoldSeconds = 1f;
        private static float s_lastMoveAt = float.NegativeInfinity;

        // The last walk carries on through a jump for up to movehold seconds.
        private static bool s_heldWalk;
        private static float s_jumpHoldUntil = float.NegativeInfinity;

        // The last time the wands and the last time a Rewired device were used, to
        // tell which controller is the current one.
        private static float s_handsAt = float.NegativeInfinity;
        private static float s_rewiredAt = float.NegativeInfinity;

        /// <summary>
        /// Ties go to the wands. At start both times are negative infinity, so the wands count as
        /// current.
        /// </summary>
        internal static bool HandsUsedLast { get { return s_handsAt >= s_rewiredAt; } }

        private static bool s_recentred;
        private static float s_centreSince = float.NaN;

        // Mouse travel leaks away a bit each poll; past the threshold it counts as use.
        private const float MouseTravelPixels = 40f;
        private const float MouseTravelLeak = 0.85f;
        private const float StickDeliberate = 0.5f;
        private static float s_mouseTravel;
        private static float s_lastMouseX;
        private static float s_lastMouseY;
        private static float s_nextActivityLog;

        internal static void Poll(InputDevice left, bool leftActive, InputDevice right, bool rightActive)
        {
            // Called once a frame from Hands.EnsureFrame. Copying before reading is what lets Down
            // and Up compare two frames; a second call in one frame would make them equal and lose
            // every edge.
            s_leftPrevious = s_left;
            s_rightPrevious = s_right;
            s_left = Read(left, leftActive, s_leftPrevious);
            s_right = Read(right, rightActive, s_rightPrevious);

            if (s_left.Any() || s_right.Any())
            {
                if (HandsConfig.Diag && !HandsUsedLast)
                {
                    Debug.Log("[StereoFix] hands: wands are the current controller again");
                }
                s_handsAt = Time.unscaledTime;
            }

            TrackWalk();

            PollRecenter();

            if (Down(HandsConfig.BindJump, false))
            {
                // Opens the window in which MoveAxis may carry the last walk through the jump.
                s_jumpHoldUntil = Time.unscaledTime + HandsConfig.MoveHold;
                if (HandsConfig.Diag)
                {
                    State walker = Other().Active ? Other() : Pointer();
                    Debug.Log("[StereoFix] hands jump: pad touch=" + walker.PadTouch + " axis " + walker.Pad.ToString("F2")
                        + " last walk " + s_lastMove.ToString("F2") + " " + (Time.unscaledTime - s_lastMoveAt).ToString("F2") + " s ago");
                }
            }

            PollRewired();
        }

        private static State Read(InputDevice device, bool active, State previous)
        {
            State result = new State();
            if (!active)
            {
                // A wand that goes away while a button is held gives Up for it on this frame.
                return result; // a hand that is away reads as all released
            }

            result.Active = true;

            // Hysteresis: once the trigger is held, it takes a lower reading to let
            // go, so a reading hovering around one threshold stops rattling it.
            float trigger;
            if (device.TryGetFeatureValue(CommonUsages.trigger, out trigger))
            {
                // Example with triggeron 0.6 and triggeroff 0.4: a reading of 0.5 keeps whatever
                // state the trigger had. A failed read leaves the trigger released.
                result.Trigger = previous.Trigger ? trigger > HandsConfig.TriggerOff : trigger >= HandsConfig.TriggerOn;
            }

            result.Grip = device.TryGetFeatureValue(CommonUsages.gripButton, out bool grip) && grip;
            result.Primary = device.TryGetFeatureValue(CommonUsages.primaryButton, out bool primary) && primary;
            result.Secondary = device.TryGetFeatureValue(CommonUsages.secondaryButton, out bool secondary) && secondary;
            result.PadClick = device.TryGetFeatureValue(CommonUsages.primary2DAxisClick, out bool padClick) && padClick;
            result.PadTouch = device.TryGetFeatureValue(CommonUsages.primary2DAxisTouch, out bool padTouch) && padTouch;

            Vector2 axis;
            if (device.TryGetFeatureValue(CommonUsages.primary2DAxis, out axis))
            {
                result.Pad = axis;
            }

            Vector3 position;
            if (device.TryGetFeatureValue(CommonUsages.devicePosition, out position))
            {
                result.Position = position;
            }

            // Exact float equality: any change in pad, touch or position restarts StillSince, and
            // so does the wand's first active frame.
            bool frozen = previous.Active && result.Pad == previous.Pad
                && result.PadTouch == previous.PadTouch && result.Position == previous.Position;
            result.StillSince = frozen ? previous.StillSince : Time.unscaledTime;

            result.Trackpad = IsViveWand(device);
            return result;
        }

        private static bool CentreClick(State hand)
        {
            return hand.PadClick && hand.Pad.magnitude < CentreRadius;
        }

        private static void PollRecenter()
        {
            // Letting go resets both, so the next hold must last a full second again.
            if (!CentreClick(s_left) && !CentreClick(s_right))
            {
                s_centreSince = float.NaN;
                s_recentred = false;
                return;
            }

            float now = Time.unscaledTime;
            // NaN marks "not holding". The first frame of a hold only records its start.
            if (float.IsNaN(s_centreSince))
            {
                s_centreSince = now;
                return;
            }

            // Fires once per hold; s_recentred stops a long hold from recentring again.
            if (!s_recentred && now - s_centreSince >= RecenterHoldSeconds)
            {
                s_recentred = true;
                HeightFix.Recenter("wand trackpad centre held");
                HandsHaptics.Confirm();
            }
        }

        // Notes when a keyboard, mouse or gamepad is used through Rewired, so the
        // current controller can be told.
        private static void PollRewired()
        {
            // Any exception from Rewired is logged once and ignored, leaving s_rewiredAt
            // unchanged.
            try
            {
                if (!ReInput.isReady)
                {
                    return;
                }

                ReInput.ControllerHelper controllers = ReInput.controllers;
                string used = Deliberate(controllers);
                if (used == null)
                {
                    return;
                }

                if (HandsConfig.Diag)
                {
                    // In diag mode, a switch away from the wands is always logged; other uses are
                    // logged at most once a second.
                    if (HandsUsedLast || Time.unscaledTime >= s_nextActivityLog)
                    {
                        s_nextActivityLog = Time.unscaledTime + 1f;
                        Debug.Log("[StereoFix] hands: " + used + " used" + (HandsUsedLast ? ", so it is the current controller now" : string.Empty)
                            + " (mouse raw " + s_lastMouseX.ToString("F2") + ", " + s_lastMouseY.ToString("F2") + ")");
                    }
                }
                // From here HandsUsedLast is false until a wand is used in a later poll.
                s_rewiredAt = Time.unscaledTime;
            }
            catch (System.Exception e)
            {
                StereoCamera.LogOnce(ref s_loggedRewired, "[StereoFix] hands: Rewired activity unreadable (" + e.Message + ")");
            }
        }

        private static bool s_loggedRewired;

        // Which kind of Rewired device the player used this poll, or null: a key or
        // button pressed, a stick pushed past half way, or the mouse moved past the
        // threshold.
        private static string Deliberate(ReInput.ControllerHelper controllers)
        {
            // Checked in this order and the first match wins. Mouse travel is only added up on
            // polls where no key or mouse button was pressed.
            if (controllers.GetAnyButtonDown(ControllerType.Keyboard))
            {
                return "keyboard";
            }

            if (controllers.GetAnyButtonDown(ControllerType.Mouse))
            {
                return "mouse button";
            }

            Mouse mouse = controllers.Mouse;
            if (mouse != null && mouse.axisCount >= 2)
            {
                s_lastMouseX = mouse.GetAxisRaw(0);
                s_lastMouseY = mouse.GetAxisRaw(1);
                // Leaky sum. A steady 10 a poll gives 10, 18.5, 25.7, 31.9, 37.1, 41.6, and counts
                // on the sixth poll. A steady 6 a poll settles at 40 and never counts.
                s_mouseTravel = s_mouseTravel * MouseTravelLeak + Mathf.Abs(s_lastMouseX) + Mathf.Abs(s_lastMouseY);
                if (s_mouseTravel > MouseTravelPixels)
                {
                    // Cleared once it counts, so continued motion has to build up past the
                    // threshold again.
                    s_mouseTravel = 0f;
                    return "mouse movement";
                }
            }

            if (controllers.GetAnyButtonDown(ControllerType.Joystick))
            {
                return "gamepad button";
            }

            foreach (Joystick joystick in controllers.Joysticks)
            {
                for (int i = 0; i < joystick.axisCount; i++)
                {
                    if (Mathf.Abs(joystick.GetAxis(i)) > StickDeliberate)
                    {
                        return "gamepad stick";
                    }
                }
            }

            return null;
        }

        // A control the player may have in either hand.
        internal static bool Held(int bind, bool pointerOnly)
        {
            if (bind == BindNone)
            {
                return false;
            }

            if (pointerOnly)
            {
                // The pointing hand is the one PointingRight picks, which is the other wand when
                // the configured one is missing.
                return Pointer().Get(bind);
            }
            return s_left.Get(bind) || s_right.Get(bind);
        }

        internal static bool Down(int bind, bool pointerOnly)
        {
            if (bind == BindNone)
            {
                return false;
            }

            if (pointerOnly)
            {
                // True only on the first frame the bind is held. PointerPrevious follows the
                // current pointer side, so both frames are read from the same wand.
                return Pointer().Get(bind) && !PointerPrevious().Get(bind);
            }
            // && binds tighter than ||: a press that starts on either wand counts.
            return s_left.Get(bind) && !s_leftPrevious.Get(bind) || s_right.Get(bind) && !s_rightPrevious.Get(bind);
        }

        internal static bool Up(int bind, bool pointerOnly)
        {
            if (bind == BindNone)
            {
                return false;
            }

            if (pointerOnly)
            {
                return !Pointer().Get(bind) && PointerPrevious().Get(bind);
            }
            return !s_left.Get(bind) && s_leftPrevious.Get(bind) || !s_right.Get(bind) && s_rightPrevious.Get(bind);
        }

        // The wand that walks: the other hand when it is there, else the pointing one.
        private static State Walker()
        {
            return Other().Active ? Other() : Pointer();
        }

        // The trackpad's position while it walks the player. MoveOnTouch walks while
        // touching, the default while clicked; a click near the centre, or any
        // click while only one hand is there, does not walk.
        private static Vector2 PadWalk(State hand)
        {
            bool engaged = HandsConfig.MoveOnTouch ? hand.PadTouch : hand.PadClick;
            // A click with only one wand present never walks, even with moveontouch on, where a
            // touch that is also clicked stops the walk.
            bool blocked = hand.PadClick && (!Other().Active || hand.Pad.magnitude < CentreRadius);
            if (!engaged || blocked)
            {
                return Vector2.zero;
            }

            float length = hand.Pad.magnitude;
            // Written negated so a NaN length also stops. The length > 0 part stops a zero pad
            // when movedeadzone is 0 or below.
            if (!(length >= HandsConfig.MoveDeadzone && length > 0f))
            {
                return Vector2.zero;
            }

            return hand.Pad;
        }

        // Speed for a trackpad deflection: rising along the curve from the dead zone
        // to full speed at the edge, never under a tenth; movefull always walks at
        // full speed.
        private static float Speed(float length)
        {
            if (HandsConfig.MoveFull)
            {
                return 1f;
            }

            // Example with deadzone 0.3, edge 0.9, curve 6: pad 0.85 gives 0.917^6 ≈ 0.59, and pad
            // 0.6 gives 0.5^6 ≈ 0.016, raised to the 0.1 floor. The 0.01 floor on span keeps an
            // edge at or under the dead zone from dividing by zero or a negative.
            float span = Mathf.Max(0.01f, HandsConfig.MoveEdge - HandsConfig.MoveDeadzone);
            float fraction = Mathf.Clamp01((length - HandsConfig.MoveDeadzone) / span);
            return Mathf.Max(0.1f, Mathf.Pow(fraction, Mathf.Max(0.1f, HandsConfig.MoveCurve)));
        }

        // The pointing pad's side position for smooth turning: its x, zeroed in the
        // dead zone, on a centre click, or without a click when turnclick is on.
        internal static float TurnAxis()
        {
            State hand = Pointer();
            // Parses as (TurnClick && !PadClick) || CentreClick(hand).
            if (HandsConfig.TurnClick && !hand.PadClick || CentreClick(hand))
            {
                return 0f;
            }

            float x = hand.Pad.x;
            return Mathf.Abs(x) < HandsConfig.Deadzone ? 0f : x;
        }

        private static bool s_turnArmed = true;

        // Stops walking on a wand that stopped updating, checks the walking touch,
        // and logs each walk.
        private static void TrackWalk()
        {
            State walker = Walker();

            float now = Time.unscaledTime;
            // Only a reported touch can go stale. A wand lying still with no touch never does.
            bool stale = walker.PadTouch && now - walker.StillSince > StaleSeconds;
            // Logged once on entering the stale state, not every frame.
            if (stale && !s_stale)
            {
                Debug.Log("[StereoFix] hands: the walking wand stopped updating " + (now - walker.StillSince).ToString("F1")
                    + " s ago (pad " + walker.Pad.ToString("F2") + ", touch reported) - walking stopped. Wake the wand, or tap the pad.");
            }

            s_stale = stale;

            bool byOther = Other().Active;
            TrackTouch(walker, byOther, now);

            bool walking = !stale && !s_doubtful && PadWalk(walker) != Vector2.zero;
            // A walk that moves to the other wand ends here and starts again as a new walk further
            // down in this same call.
            if (s_walking && (!walking || byOther != s_walkByOther))
            {
                EndWalk(WalkEndReason(walker, byOther, stale));
            }

            if (!walking)
            {
                return;
            }

            if (!s_walking)
            {
                // The quit handler is added once, on the first walk, and checks s_walking when it
                // runs.
                if (!s_quitHooked)
                {
                    s_quitHooked = true;
                    Application.quitting += () =>
                    {
                        if (s_walking)
                        {
                            EndWalk("still walking when the game quit");
                        }
                    };
                }

                s_walking = true;
                s_walkByOther = byOther;
                s_walkStart = now;
                s_walkStartFrame = Time.frameCount;
                s_walkFrom = walker.Pad;
                s_walkPad = walker.Pad;
                s_padSameSince = now;
                s_longestSame = 0f;
                s_walkWander = 0f;
                s_walkSlowest = float.PositiveInfinity;
                s_walkFrames = 0;
                s_padChanges = 0;
                s_frozenNoted = false;
            }

            s_walkFrames++;
            if (walker.Pad != s_walkPad)
            {
                s_padChanges++;
                s_walkPad = walker.Pad;
                s_padSameSince = now;
            }

            s_longestSame = Mathf.Max(s_longestSame, now - s_padSameSince);
            s_walkWander = Mathf.Max(s_walkWander, (walker.Pad - s_walkFrom).magnitude);
            if (!float.IsNaN(s_touchRate))
            {
                s_walkSlowest = Mathf.Min(s_walkSlowest, s_touchRate);
            }

            // Noted at most once per walk.
            if (!s_frozenNoted && now - s_padSameSince >= FrozenNoteSeconds)
            {
                s_frozenNoted = true;
                Debug.Log("[StereoFix] hands: walking on a pad reading unchanged for " + FrozenNoteSeconds.ToString("F1")
                    + " s at " + walker.Pad.ToString("F3") + " (walk began frame " + s_walkStartFrame + ", now frame " + Time.frameCount + ")");
            }
        }

        private static string WalkEndReason(State walker, bool byOther, bool stale)
        {
            if (!walker.Active) return "the walking wand went away";
            if (byOther != s_walkByOther) return "walking moved to the other wand";
            if (stale) return "the wand stopped updating";
            if (s_doubtful) return "the touch stopped moving like a thumb";
            if (!walker.PadTouch) return "touch released";
            if (walker.PadClick) return "pad clicked";
            return "thumb in the dead zone";
        }

        private static void EndWalk(string how)
        {
            s_walking = false;
            float seconds = Time.unscaledTime - s_walkStart;
            // s_walking is already cleared, so a walk under a second ends silently but still ends.
            if (seconds < WalkLogSeconds)
            {
                return;
            }

            string slowest = float.IsInfinity(s_walkSlowest) ? "n/a" : s_walkSlowest.ToString("F0") + "/s";
            Debug.Log("[StereoFix] hands: walk of " + seconds.ToString("F1") + " s, frames " + s_walkStartFrame + "-" + Time.frameCount
                + ", ended: " + how + ". Pad changed on " + s_padChanges + " of " + s_walkFrames + " frames, longest unchanged "
                + s_longestSame.ToString("F2") + " s, slowest half second " + slowest + ", wandered " + s_walkWander.ToString("F2")
                + " (" + s_walkFrom.ToString("F2") + " to " + s_walkPad.ToString("F2") + ")");
        }

        // Whether the device is a Vive wand, whose trackpad gets the touch check.
        // Looked up once per device.
        private static bool IsViveWand(InputDevice device)
        {
            bool viveWand;
            // Decided once per device and kept for the rest of the session.
            if (!s_trackpad.TryGetValue(device, out viveWand))
            {
                // The name is matched in any case. A null name reads as empty and so is not a Vive
                // wand.
                viveWand = (device.name ?? string.Empty).IndexOf("Vive Controller", System.StringComparison.OrdinalIgnoreCase) >= 0;
                s_trackpad[device] = viveWand;
            }
            return viveWand;
        }

        // A touch on a Vive trackpad counts as a thumb only while its reading keeps
        // changing. Over the last half second, too few changed frames during a walk
        // stop walking until the reading changes often enough again or the touch
        // ends; stopping and resuming use different thresholds.
        private const float TouchWindow = 0.5f;
        private const float StopRate = 28f;    // changes/s below which walking stops
        private const float StopShare = 0.5f;  // changed share of the frames below which walking stops
        private const float ResumeRate = 40f;  // changes/s at which walking resumes
        private const float ResumeShare = 0.7f;

        // Each walk of at least a second is logged with how often the pad reading
        // changed, and a reading unchanged for half a second during a walk is noted.
        private const float WalkLogSeconds = 1f;
        private const float FrozenNoteSeconds = 0.5f;
        private static bool s_walking;
        private static bool s_walkByOther;
        private static bool s_frozenNoted;
        private static bool s_quitHooked;
        private static float s_walkStart;
        private static float s_padSameSince;
        private static float s_longestSame;
        private static float s_walkWander;
        private static float s_walkSlowest;
        private static int s_walkStartFrame;
        private static int s_walkFrames;
        private static int s_padChanges;
        private static Vector2 s_walkFrom;
        private static Vector2 s_walkPad;

        private static void TrackTouch(State hand, bool byOther, float now)
        {
            // NaN means "not measured this frame", so TrackWalk leaves the slowest rate alone.
            s_touchRate = float.NaN;

            // Without a touch, on a pad with no check, or with padcheck=0, any doubt ends at once.
            if (!hand.PadTouch || !hand.Trackpad || !HandsConfig.PadCheck)
            {
                if (s_doubtful)
                {
                    Debug.Log("[StereoFix] hands: the doubtful touch ended after " + (now - s_doubtSince).ToString("F1") + " s ("
                        + (hand.PadTouch ? "padcheck turned off" : "touch released") + ")");
                }
                s_doubtful = false;
                s_touchSince = float.NegativeInfinity;
                return;
            }

            // A new touch, or walking passing to the other wand, starts a new window.
            // s_touchFrames = 0 keeps samples from before out of the count.
            if (s_touchSince == float.NegativeInfinity || byOther != s_touchByOther)
            {
                s_touchSince = now;
                s_touchByOther = byOther;
                s_touchPad = hand.Pad;
                s_touchFrames = 0;
                s_doubtful = false;
            }

            const int sampleCapacity = 256;
            // The ring holds 256 frames. Above 512 frames a second it no longer covers the whole
            // half second.
            s_touchHead = (s_touchHead + 1) % sampleCapacity;
            s_touchTimes[s_touchHead] = now;
            // The first sample of a touch compares against the pad just stored, so it counts as
            // unchanged.
            s_touchChanged[s_touchHead] = hand.Pad != s_touchPad;
            s_touchPad = hand.Pad;
            if (s_touchFrames < sampleCapacity)
            {
                s_touchFrames++;
            }

            // A touch is not judged in its first half second.
            if (now - s_touchSince < TouchWindow)
            {
                return; // not enough frames yet
            }

            int frames = 0;
            int changedFrames = 0;
            for (int i = 0; i < s_touchFrames; i++)
            {
                int index = (s_touchHead - i + sampleCapacity) % sampleCapacity;
                if (now - s_touchTimes[index] >= TouchWindow)
                {
                    // Samples run newest first, so the first one outside the window ends the
                    // count.
                    break;
                }
                frames++;
                if (s_touchChanged[index]) changedFrames++;
            }
            // Example: 13 changed frames in the 0.5 s window is 26 changes a second.
            float rate = changedFrames / TouchWindow;
            float changedShare = frames > 0 ? (float)changedFrames / frames : 1f;
            s_touchRate = rate;

            // Both figures must be low to stop. At 90 fps, 13 changes in 45 frames (26/s, share
            // 0.29) stops the walk; at 40 fps, 13 in 20 frames (share 0.65) does not. Only a touch
            // that would actually walk is judged.
            if (!s_doubtful && rate < StopRate && changedShare < StopShare && PadWalk(hand) != Vector2.zero)
            {
                s_doubtful = true;
                s_doubtSince = now;
                Debug.Log("[StereoFix] hands: the pad reports a touch, but its reading changed on only " + changedFrames + " of the last " + frames
                    + " frames (" + rate.ToString("F0") + " a second; a thumb moves it on most frames) - walking stopped until it moves like a thumb or the touch ends. Pad " + hand.Pad.ToString("F2") + ", frame " + Time.frameCount);
            }
            else if (s_doubtful && (rate >= ResumeRate || changedShare >= ResumeShare))
            {
                s_doubtful = false;
                Debug.Log("[StereoFix] hands: the pad reading moves like a thumb again (" + changedFrames + " of " + frames
                    + " frames) after " + (now - s_doubtSince).ToString("F1") + " s - walking allowed");
            }
        }

        internal static Vector2 MoveAxis()
        {
            // No carry through a jump either while the wand is stale or doubtful.
            if (s_stale || s_doubtful)
            {
                return Vector2.zero;
            }

            Vector2 axis = PadWalk(Walker());
            float length = axis.magnitude;
            if (length > 0f)
            {
                // A walk whose x is small against its y goes straight ahead or back.
                if (HandsConfig.MoveStraight > 0f && Mathf.Abs(axis.x) < HandsConfig.MoveStraight * Mathf.Abs(axis.y))
                {
                    axis.x = 0f;
                }

                axis = axis.normalized * Speed(length);
                s_lastMove = axis;
                s_lastMoveAt = Time.unscaledTime;
                return axis;
            }

            float now = Time.unscaledTime;
            // The carried walk repeats the last axis. s_lastMoveAt is not updated here, so the
            // carry ends movehold seconds after the last real walk even with jump still held.
            if ((Held(HandsConfig.BindJump, false) || now < s_jumpHoldUntil) && now - s_lastMoveAt <= HandsConfig.MoveHold)
            {
                if (!s_heldWalk)
                {
                    s_heldWalk = true;
                    if (HandsConfig.Diag)
                    {
                        Debug.Log("[StereoFix] hands: walking carried through a jump (" + s_lastMove.ToString("F2")
                            + "), jump held " + Held(HandsConfig.BindJump, false));
                    }
                }
                return s_lastMove;
            }

            s_heldWalk = false;
            return Vector2.zero;
        }

        // Axis for the menus: a clicked trackpad, the pointing hand's first.
        internal static Vector2 MenuAxis()
        {
            State hand = Pointer();
            // Only a clicked pad steers menus: the pointing hand's if it is clicked, else the
            // other hand's.
            if (!hand.PadClick)
            {
                hand = Other();
                if (!hand.PadClick)
                {
                    return Vector2.zero;
                }
            }
            return hand.Pad;
        }

        // Snap turning: one step once the pad goes past 0.6 to a side, re-armed once
        // near centre.
        internal static float SnapTurn()
        {
            float axis = TurnAxis();

            // Example: pushing to 0.8 gives one step. Drifting back to 0.4 does not re-arm; only
            // going under 0.3 does.
            if (s_turnArmed && Mathf.Abs(axis) > 0.6f)
            {
                s_turnArmed = false;
                return Mathf.Sign(axis) * HandsConfig.SnapDegrees;
            }

            if (!s_turnArmed && Mathf.Abs(axis) < CentreRadius)
            {
                s_turnArmed = true;
            }

            return 0f;
        }

        private static State Pointer()
        {
            return Hands.PointerIsRight ? s_right : s_left;
        }

        private static State PointerPrevious()
        {
            return Hands.PointerIsRight ? s_rightPrevious : s_leftPrevious;
        }

        private static State Other()
        {
            return Hands.PointerIsRight ? s_left : s_right;
        }

        private static int s_touchHead;
        private static int s_touchFrames;
        private static float s_doubtSince;
        /// <summary>
        /// The sizes must equal sampleCapacity in TrackTouch.
        /// </summary>
        private static readonly float[] s_touchTimes = new float[256];
        private static readonly bool[] s_touchChanged = new bool[256];
        private static bool s_touchByOther;
        private static bool s_doubtful;
        private static Vector2 s_touchPad;
        private static float s_touchSince = float.NegativeInfinity;
        private static float s_touchRate = float.NaN;
        private static readonly System.Collections.Generic.Dictionary<InputDevice, bool> s_trackpad = new System.Collections.Generic.Dictionary<InputDevice, bool>();
    }
}
