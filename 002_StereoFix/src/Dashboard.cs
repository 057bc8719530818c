/*
 * Opens the SteamVR dashboard, or brings the game back to the front when it is already up, by
 * calling OpenVR functions from interface function tables of the loaded openvr_api. Toggle is the
 * entry point. Its first call runs Resolve, which fetches the overlay and compositor tables and
 * turns fixed table entries into delegates; later calls reuse them. Each failing step leaves its
 * delegate null, and Toggle returns false whenever no ShowDashboard delegate exists.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.XR;

namespace StereoFix
{
    // Opens the SteamVR dashboard by calling IVROverlay::ShowDashboard through the function table
    // of the openvr_api the game already has loaded.
    internal static class Dashboard
    {
        private const string OverlayInterface = "FnTable:IVROverlay_018";
        private const int ShowDashboardIndex = 70;
        private const int IsDashboardVisibleIndex = 66;
        private const string CompositorInterface = "FnTable:IVRCompositor_022";
        private const int BringToFrontIndex = 18;

        /// <summary>
        /// StdCall with ANSI marshalling, so the overlay name is passed as a narrow C string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        private delegate void ShowDashboardDelegate(string overlayToShow);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate byte IsDashboardVisibleDelegate();

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void BringToFrontDelegate();

        private static ShowDashboardDelegate s_showDashboard;
        private static IsDashboardVisibleDelegate s_isVisible;
        private static BringToFrontDelegate s_bringToFront;
        private static bool s_resolved;
        private static bool s_loggedFailure;
        private static bool s_loggedShown;
        private static bool s_loggedClosed;

        /// <summary>
        /// Returns the table for the requested interface version, or zero with a nonzero error.
        /// </summary>
        [DllImport("openvr_api")]
        private static extern IntPtr VR_GetGenericInterface([MarshalAs(UnmanagedType.LPStr)] string interfaceVersion, ref int error);

        internal static bool Toggle()
        {
            Resolve();
            // Null when not on OpenVR, when a lookup failed, or after an earlier call threw.
            if (s_showDashboard == null)
            {
                return false;
            }
            try
            {
                // A press while the dashboard is up brings the game back to the front instead.
                if (Visible() && s_bringToFront != null)
                {
                    // Without IsDashboardVisible or CompositorBringToFront this branch is skipped,
                    // and every press shows the dashboard again.
                    s_bringToFront.Invoke();
                    StereoCamera.LogOnce(ref s_loggedClosed, "[StereoFix] dashboard: closed (game brought to the front)");
                    return true;
                }
                // An empty name is the dashboard itself as opposed to an overlay's own settings card.
                s_showDashboard.Invoke(string.Empty);
                StereoCamera.LogOnce(ref s_loggedShown, "[StereoFix] dashboard: SteamVR dashboard opened");
                return true;
            }
            catch (Exception error)
            {
                // A failing call is dropped so it is not retried on every press.
                s_showDashboard = null;
                StereoCamera.LogOnce(ref s_loggedFailure, "[StereoFix] dashboard: call failed (" + error.Message + ")");
                return false;
            }
        }

        private static bool Visible()
        {
            // The native one-byte bool comes back as a byte, and any nonzero value counts as
            // visible.
            return s_isVisible != null && s_isVisible.Invoke() != 0;
        }

        private static void Resolve()
        {
            if (s_resolved)
            {
                return;
            }
            // Set before the checks, so resolution is tried only once. If no OpenVR headset is
            // presenting on the first Toggle, the delegates stay null for the rest of the run.
            s_resolved = true;
            if (!XRSettings.enabled || !XRSettings.isDeviceActive || XRSettings.loadedDeviceName != "OpenVR")
            {
                StereoCamera.LogOnce(ref s_loggedFailure, "[StereoFix] dashboard: not on OpenVR ("
                    + (string.IsNullOrEmpty(XRSettings.loadedDeviceName) ? "no device" : XRSettings.loadedDeviceName) + ")");
                return;
            }
            try
            {
                IntPtr overlay = Interface(OverlayInterface);
                if (overlay == IntPtr.Zero)
                {
                    return;
                }
                // Both overlay functions come from the same table. A missing compositor table only
                // loses the bring-to-front path.
                s_showDashboard = (ShowDashboardDelegate)Function(overlay, ShowDashboardIndex, "ShowDashboard", typeof(ShowDashboardDelegate));
                s_isVisible = (IsDashboardVisibleDelegate)Function(overlay, IsDashboardVisibleIndex, "IsDashboardVisible", typeof(IsDashboardVisibleDelegate));
                IntPtr compositor = Interface(CompositorInterface);
                if (compositor != IntPtr.Zero)
                {
                    s_bringToFront = (BringToFrontDelegate)Function(compositor, BringToFrontIndex, "CompositorBringToFront", typeof(BringToFrontDelegate));
                }
            }
            catch (Exception error)
            {
                StereoCamera.LogOnce(ref s_loggedFailure, "[StereoFix] dashboard: openvr_api unreachable (" + error.Message + ")");
            }
        }

        private static IntPtr Interface(string version)
        {
            int error = 0;
            IntPtr interfaceTable = VR_GetGenericInterface(version, ref error);
            // A table is used only when the pointer is nonzero and the error code is zero.
            if (interfaceTable == IntPtr.Zero || error != 0)
            {
                StereoCamera.LogOnce(ref s_loggedFailure, "[StereoFix] dashboard: " + version + " unavailable (error " + error + ")");
                return IntPtr.Zero;
            }
            return interfaceTable;
        }

        private static Delegate Function(IntPtr table, int index, string name, Type type)
        {
            // Each entry is one pointer wide, so its byte offset is index times pointer size. For
            // ShowDashboard in a 64-bit process that is 70 × 8 = 560 bytes.
            IntPtr pointer = Marshal.ReadIntPtr(table, index * IntPtr.Size);
            if (pointer == IntPtr.Zero)
            {
                StereoCamera.LogOnce(ref s_loggedFailure, "[StereoFix] dashboard: " + name + " is null in the interface table");
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(pointer, type);
        }
    }
}
