/*
 * Moves the XR rig into stationary tracking and keeps it recentred. Tick runs only while XR is
 * enabled with a named device loaded. On its first such call it asks for Stationary tracking and
 * recentres if that is granted. On every call it polls input for recentring and the dashboard. A
 * flag file next to the game, probed once, turns on a guide-button report and a per-second log of
 * the camera's transform chain. Recenter is public and is also what the Home key and the gamepad
 * right-stick click use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.XR;

namespace StereoFix
{
    // Height: the tracking space is switched to Stationary once and recentred if the
    // switch is accepted. Home, a gamepad's right stick click and the guide button recentre.
    public static class HeightFix
    {
        // A file beside the game: its presence turns on the height diagnostics.
        private const string FlagFileName = "StereoFix.height.txt";

        /// <summary>
        /// Set before Switch runs, so a refused switch is not retried.
        /// </summary>
        private static bool s_done;
        // 0 undecided, 1 on, 2 off: the flag file is probed once (Initialise).
        private static int s_diag;
        /// <summary>
        /// GuideButton.Report is called only once, and only while diagnostics are on.
        /// </summary>
        private static bool s_reportedGuide;
        /// <summary>
        /// Real time of the next height log, one second after the last.
        /// </summary>
        private static float s_nextLog;

        private static bool s_loggedGamepad;
        private static bool s_loggedButton;

        public static void Tick(Transform camera)
        {
            // Returning early also delays the one-time Switch until a device name is loaded.
            if (!XRSettings.enabled || string.IsNullOrEmpty(XRSettings.loadedDeviceName))
            {
                return;
            }

            if (!s_done)
            {
                s_done = true;
                Switch();
            }

            PollInput();

            // Initialise sets s_diag to 2 before probing, so a failed probe still counts as
            // decided and the file is checked only once.
            if (s_diag == 0)
            {
                Initialise();
            }

            if (s_diag == 1 && !s_reportedGuide)
            {
                s_reportedGuide = true;
                GuideButton.Report();
            }

            if (s_diag != 1 || camera == null || Time.realtimeSinceStartup < s_nextLog)
            {
                return;
            }

            s_nextLog = Time.realtimeSinceStartup + 1f;
            Log(camera);
        }

        /// <summary>
        /// Recenters only when the switch to Stationary is accepted, and logs the space before and
        /// after so a refusal shows as unchanged.
        /// </summary>
        private static void Switch()
        {
            TrackingSpaceType before = XRDevice.GetTrackingSpaceType();
            bool ok = XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
            if (ok)
            {
                InputTracking.Recenter();
            }

            TrackingSpaceType now = XRDevice.GetTrackingSpaceType();
            Debug.Log("[StereoFix] height: tracking space " + before + " -> " + now
                      + (ok ? " (ok, recentred)" : " (Stationary refused)")
                      + " on " + XRSettings.loadedDeviceName);
        }

        // Recentres tracking at wherever the player is and realigns the body to the view.
        public static void Recenter(string why)
        {
            // Needs an active device, which Tick's own check does not require.
            if (!XRSettings.enabled || !XRSettings.isDeviceActive)
            {
                return;
            }

            InputTracking.Recenter();
            // Recentring comes first so LookFix.AlignBodyToView works from the new origin.
            LookFix.AlignBodyToView("recentred: " + why);
            Debug.Log("[StereoFix] height: recentred (" + why + ")");
        }

        // Home from Unity's input manager, and the right stick's click from every Rewired
        // joystick. Polled once a frame no matter how many hooks ask.
        private static void PollInput()
        {
            // Starts at -1, so the first frame always polls; later calls in the same frame return
            // here and a key press fires only once.
            if (s_inputFrame == Time.frameCount)
            {
                return;
            }

            s_inputFrame = Time.frameCount;

            if (Input.GetKeyDown(KeyCode.Home))
            {
                Recenter("Home key");
            }

            PollGamepadRecenter();
            GuideButton.Poll();

            // KeyCode.None turns the dashboard key off.
            if (HandsConfig.DashboardKey != KeyCode.None && Input.GetKeyDown(HandsConfig.DashboardKey))
            {
                Dashboard.Toggle();
            }
        }

        /// <summary>
        /// Any exception from Rewired is caught and reported through StereoCamera.LogOnce with
        /// s_loggedGamepad, so bad controllers don't stop the rest of PollInput.
        /// </summary>
        private static void PollGamepadRecenter()
        {
            try
            {
                if (!ReInput.isReady)
                {
                    return;
                }

                foreach (Joystick joystick in ReInput.controllers.Joysticks)
                {
                    int button = RightStickButton(joystick);
                    // The range check matters for the fallback index 9, which a joystick with
                    // fewer buttons would not have.
                    if (button >= 0 && button < joystick.buttonCount && joystick.GetButtonDown(button))
                    {
                        Recenter("gamepad right stick click");
                    }

                    PollGuide(joystick);
                }
            }
            catch (Exception e)
            {
                StereoCamera.LogOnce(ref s_loggedGamepad, "[StereoFix] height: gamepad unreadable (" + e.Message + ")");
            }
        }

        private static void PollGuide(Joystick joystick)
        {
            // A live read for diagnostics only: nothing is done with a press.
            if (!HandsConfig.Diag)
            {
                return;
            }

            // Resolved from the first joystick polled with diagnostics on and then reused for
            // every joystick; a result of -1 stops further searches too.
            if (s_guideButton == Unresolved)
            {
                s_guideButton = Find(joystick, "guide");
            }

            if (s_guideButton >= 0 && s_guideButton < joystick.buttonCount && joystick.GetButtonDown(s_guideButton))
            {
                Debug.Log("[StereoFix] height: the gamepad's Guide button reaches the game (button "
                          + s_guideButton + ")");
            }
        }

        /// <summary>
        /// Returns the first button index whose lower-cased name contains text, or -1; text is
        /// expected in lower case.
        /// </summary>
        private static int Find(Joystick joystick, string text)
        {
            IList<ControllerElementIdentifier> names = joystick.ButtonElementIdentifiers;
            for (int i = 0; names != null && i < names.Count && i < joystick.buttonCount; i++)
            {
                if (names[i] != null && names[i].name != null && names[i].name.ToLowerInvariant().Contains(text))
                {
                    return i;
                }
            }

            return -1;
        }

        // The button named for the right stick's click, or XInput's own index when no
        // button carries such a name.
        private static int RightStickButton(Joystick joystick)
        {
            IList<ControllerElementIdentifier> names = joystick.ButtonElementIdentifiers;
            int button = -1;
            if (names != null)
            {
                for (int i = 0; i < names.Count && i < joystick.buttonCount; i++)
                {
                    string name = names[i] == null || names[i].name == null ? string.Empty : names[i].name.ToLowerInvariant();
                    if (name.Contains("right stick") || name.Contains("right thumbstick") || name == "rs" || name == "r3")
                    {
                        button = i;
                        break;
                    }
                }
            }

            if (button >= 0)
            {
                StereoCamera.LogOnce(ref s_loggedButton,
                                     "[StereoFix] height: recentre on " + joystick.name + " button " + button + " \""
                                     + names[button].name + "\"" + (HandsConfig.Diag ? ". Buttons: " + Buttons(names) : string.Empty));
                return button;
            }

            StereoCamera.LogOnce(ref s_loggedButton,
                                 "[StereoFix] height: recentre on " + joystick.name + " button " + XInputRightStickButton
                                 + " (XInput's own index; no button is named for the right stick). Buttons: " + Buttons(names));
            return XInputRightStickButton;
        }
        /// <summary>
        /// -2, so it differs from Find's -1, which means searched and not found.
        /// </summary>
        private const int Unresolved = -2;
        private const int XInputRightStickButton = 9;

        /// <summary>
        /// Formats names as "0=A, 1=B", with "?" for a null entry.
        /// </summary>
        private static string Buttons(IList<ControllerElementIdentifier> names)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; names != null && i < names.Count; i++)
            {
                text.Append(i > 0 ? ", " : string.Empty).Append(i).Append('=').Append(names[i] == null ? "?" : names[i].name);
            }

            return text.ToString();
        }

        private static int s_inputFrame = -1;
        private static int s_guideButton = Unresolved;

        private static void Log(Transform camera)
        {
            StringBuilder text = new StringBuilder();
            text.Append("[StereoFix] height: ").Append(XRDevice.GetTrackingSpaceType())
                .Append(" camera local ").Append(camera.localPosition.ToString("F3"))
                .Append(" euler ").Append(camera.localEulerAngles.ToString("F1"))
                .Append(" head node ").Append(InputTracking.GetLocalPosition(XRNode.CenterEye).ToString("F3"));

            // Up the chain to the tracking origin, one line.
            Transform top = camera;
            // Walks every parent to the root; top ends at the root, or at the camera itself when
            // it has no parent.
            for (Transform parent = camera.parent; parent != null; parent = parent.parent)
            {
                text.Append(" | ").Append(parent.name).Append(' ').Append(parent.localPosition.ToString("F3"));
                top = parent;
            }

            // World-space eye height over the top transform, e.g. camera y 1.70 with root y 0.05
            // logs 1.650.
            text.Append(" | eye above root ").Append((camera.position.y - top.position.y).ToString("F3"));
            Debug.Log(text.ToString());
        }

        private static void Initialise()
        {
            s_diag = 2;
            try
            {
                // The folder above Application.dataPath, where the flag file is looked for.
                string game = Path.GetFullPath(Path.Combine(Application.dataPath, ".."));
                if (File.Exists(Path.Combine(game, FlagFileName)))
                {
                    s_diag = 1;
                    Debug.Log("[StereoFix] height: diagnostic on");
                }
            }
            catch (IOException e)
            {
                Debug.Log("[StereoFix] height: diagnostic disabled (" + e.Message + ")");
            }
        }
    }
}
