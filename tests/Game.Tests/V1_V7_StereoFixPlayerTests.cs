using System;
using System.IO;
using System.Linq;
using Rewired;
using StereoFix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

// The mod run from the game's hooks: the host's player rig (with its menu) on a lit floor, the headset on.
public class V1_V7_StereoFixPlayerTests : StereoFixTest
{
    /// <summary>
    /// Runs after GameTest's Clear and StereoFixTest's folder reset, so GameScenes is pointed at a
    /// persistent folder under a GameFolder that has just been recreated.
    /// </summary>
    public V1_V7_StereoFixPlayerTests() { GameScenes.Setup(Path.Combine(GameFolder, "persistent")); }

    /// <summary>
    /// When xr is false, XrOn is skipped and the rig starts on a flat screen. The scene is built
    /// inside EngineHost.Build, and three frames then run so the rig has started and updated before
    /// the test adds its own input.
    /// </summary>
    static Player_Manager StartPlayer(bool xr = true)
    {
        if (xr) XrOn();
        Player_Manager player = null;
        EngineHost.Build(() =>
        {
            PlayerWorld.Floor(Vector3.zero, 200f);
            PlayerWorld.Lamp(new Vector3(0f, 10f, 0f), 100f);
            player = GameScenes.BuildPlayerRig(new Vector3(0f, 1f, 0f)).GetComponent<Player_Manager>();
        });
        EngineHost.RunFrames(3);
        return player;
    }

    /// <summary>
    /// The transform the game turns for its look, reached through the player's Common references.
    /// The mod's hooks are then asserted against it.
    /// </summary>
    static Transform Camera(Player_Manager player) => player.Common.PlayerCameraTransform;

    /// <summary>
    /// Angles are in degrees, passed as Quaternion.Euler(pitch, yaw, 0). The position stays at the
    /// 1.7 m that XrOn sets, so only the rotation changes.
    /// </summary>
    static void Head(float yaw, float pitch = 0f) => XRStandIn.SetNode(XRNode.Head, new Vector3(0f, 1.7f, 0f), Quaternion.Euler(pitch, yaw, 0f));

    [Fact]
    public void V1_TheWandWalksThePlayerAndSnapTurnsTheBody()
    {
        var player = StartPlayer();
        Vector3 start = player.transform.position;

        // The left thumb pushes the trackpad up for ten frames. With the head looking ahead this
        // walks along +z, and the x check allows no drift to three decimals.
        Thumb(XRNode.LeftHand, new Vector2(0f, 0.9f), 10);

        Vector3 walked = player.transform.position - start;
        Assert.True(walked.z > 0.5f, "walked " + walked);
        Assert.Equal(0f, walked.x, 3);

        // The left thumb is lifted before the right pad is clicked, so only the right wand acts in
        // the turn that follows.
        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.primary2DAxisTouch, false);
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxisClick, true);
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxis, new Vector2(0.9f, 0f));
        EngineHost.RunFrames(5);
        // The push was held for five frames but the yaw is exactly 45. A held push therefore turns
        // once, not once per frame.
        Assert.Equal(45f, player.transform.eulerAngles.y, 2);
        // The axis returns to zero for one frame before the left push, so that push starts a new
        // snap, which must bring the body back to 0.
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxis, Vector2.zero);
        EngineHost.RunFrame();
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxis, new Vector2(-0.9f, 0f));
        EngineHost.RunFrame();
        // DeltaAngle maps 360 to 0, since after turning back eulerAngles.y may read either value.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, player.transform.eulerAngles.y), 2);
    }

    [Fact]
    public void V1_SmoothTurnAddsTheWandToTheGameLook()
    {
        Config("hands", "turn=smooth");
        var player = StartPlayer();

        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxisClick, true);
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxis, new Vector2(0.9f, 0f));
        EngineHost.RunFrames(10);

        // Only a turn of more than 1 degree is checked, not a 45 degree step, so any continuous
        // turn passes.
        Assert.True(Mathf.DeltaAngle(0f, player.transform.eulerAngles.y) > 1f);
    }

    // The wand points to the right (its 45 degree aim tilt taken off), where an interactable stands out of the camera's view.
    [Fact]
    public void V2_TheWandAimsTheInteractionRayThePointerAndHidesTheCrosshair()
    {
        // Counts how many times the lever's trigger fires.
        Index pressed = null;
        var player = StartPlayer();
        EngineHost.Build(() =>
        {
            var box = new GameObject("Lever");
            // The lever's centre is 1 m to the right of the player, so with a 0.4 m box its near
            // face is 0.8 m to the right.
            box.transform.position = player.transform.position + new Vector3(1f, 0.5f, 0.3f);
            box.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            box.AddComponent<TriggerInteract>();
            pressed = TriggerScene.Counting(box);
        });
        // The wand sits 0.2 m right and 0.3 m ahead, matching the lever's z, and with yaw 90 it
        // points along +x. Its ray meets the near face at 1 - 0.2 = 0.8 m from the player, which
        // is where the dot is expected, to one decimal.
        XRStandIn.SetNode(XRNode.RightHand, new Vector3(0.2f, 1.5f, 0.3f), Quaternion.Euler(-45f, 90f, 0f));
        EngineHost.RunFrames(2);

        Assert.True(Hands.Highlighted);
        var dot = GameObject.Find("StereoFixHandDot");
        Assert.True(dot.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0.8f, dot.transform.position.x - player.transform.position.x, 1);
        var crosshair = player.GetComponentInChildren<GameplayGUIManager>().CrosshairImage;
        // Alpha 0 means the game's crosshair is hidden while the wand does the aiming.
        Assert.Equal(0f, crosshair.GetComponent<CanvasGroup>().alpha);

        // A full trigger and one frame are expected to press the lever exactly once.
        Trigger(XRNode.RightHand, 1f);
        EngineHost.RunFrame();
        Assert.Equal(1, pressed.Value);
    }

    [Fact]
    public void V2_CarryHandWalksWhereTheWandPoints()
    {
        // With carryhand=1 the right wand, yawed 90 degrees, gives the walking direction.
        Config("hands", "carryhand=1");
        var player = StartPlayer();
        XRStandIn.SetNode(XRNode.RightHand, new Vector3(0.2f, 1.2f, 0.3f), Quaternion.Euler(0f, 90f, 0f));
        Vector3 start = player.transform.position;

        Thumb(XRNode.LeftHand, new Vector2(0f, 0.9f), 10);

        Vector3 walked = player.transform.position - start;
        // The walk goes along +x, where the wand points, not along the head's +z. The body's yaw
        // stays 0, so walking this way does not turn the player.
        Assert.True(walked.x > 0.5f, "walked " + walked);
        Assert.Equal(0f, walked.z, 2);
        Assert.Equal(0f, player.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void V3_TheGameRumbleReachesBothWandsWhileItLasts()
    {
        var player = StartPlayer();
        var rumble = player.GetComponentInChildren<XboxVibration>();
        var pad = ReInput.players.GetPlayer(0);
        // Drops the pad calls made while the rig started, so the counts below cover only this
        // rumble.
        pad.VibrationCalls.Clear();

        rumble.ImpulseVibration(0.2f, 0.1f);
        EngineHost.RunFrame();

        // The pad receives motors 0 and 1, and the same frame sends impulses to both wands.
        Assert.Equal(new[] { 0, 1 }, pad.VibrationCalls.Select(c => c.Motor));
        var impulses = XRStandIn.HapticImpulses.Where(h => h.Frame == Time.frameCount).ToList();
        Assert.Equal(new[] { XRNode.LeftHand, XRNode.RightHand }, impulses.Select(h => h.Node).Distinct().OrderBy(n => n));
        Assert.All(impulses, h => Assert.Equal(0.5f, h.Amplitude, 3));
        // Six frames later the rumble is over, and the next frame adds no impulse.
        EngineHost.RunFrames(6);
        int after = XRStandIn.HapticImpulses.Count;
        EngineHost.RunFrame();
        Assert.Equal(after, XRStandIn.HapticImpulses.Count);

        rumble.VaultingVibration();
        EngineHost.RunFrame();
        Assert.Contains(XRStandIn.HapticImpulses, h => h.Frame == Time.frameCount);
        // Cancelling stops the wand impulses in that same frame, and the pad's last call is on
        // motor -1.
        rumble.CancelAllVibrations();
        EngineHost.RunFrame();
        Assert.DoesNotContain(XRStandIn.HapticImpulses, h => h.Frame == Time.frameCount);
        Assert.Equal(-1, pad.VibrationCalls.Last().Motor);
    }

    [Fact]
    public void V3_HapticsOffKeepsTheRumbleOnTheGamepadOnly()
    {
        Config("hands", "haptics=0");
        var player = StartPlayer();
        var pad = ReInput.players.GetPlayer(0);
        pad.VibrationCalls.Clear();

        player.GetComponentInChildren<XboxVibration>().ImpulseVibration(0.2f, 1f);
        EngineHost.RunFrames(3);

        // Two pad calls, one per motor as in the test above, and nothing goes to the wands.
        Assert.Equal(2, pad.VibrationCalls.Count);
        Assert.Empty(XRStandIn.HapticImpulses);
    }

    [Fact]
    public void V4_TheCameraPoseIsTheHeadWithTheGamePitchAndHeadYawTurnsTheBody()
    {
        var player = StartPlayer();
        // The camera no longer follows the headset on its own, and tracking is Stationary, so the
        // mod sets the camera's pose itself.
        Assert.True(XRStandIn.IsAutoCameraTrackingDisabled(Camera(player).GetComponent<UnityEngine.Camera>()));
        Assert.Equal(TrackingSpaceType.Stationary, XRDevice.GetTrackingSpaceType());

        // The head turns in 3 degree steps, one per frame, up to 30. Small steps are read as a
        // turn of the body, unlike the 90 degree jump in one frame in the recentre test.
        for (int yaw = 3; yaw <= 30; yaw += 3)
        {
            Head(yaw);
            EngineHost.RunFrame();
        }
        // Five frames of look input give the game a pitch of its own. The axis is then set back to
        // zero so the pitch stops changing.
        ReInput.players.GetPlayer(0).SetAxis("LookVertical", -1f);
        EngineHost.RunFrames(5);
        ReInput.players.GetPlayer(0).SetAxis("LookVertical", 0f);
        EngineHost.RunFrame();

        Assert.Equal(30f, player.transform.eulerAngles.y, 1);
        float gamePitch = LookFix.GetLocalRotation(Camera(player)).eulerAngles.x;
        // Between 1 and 90 degrees rules out both no pitch and a reading wrapped near 360.
        Assert.True(gamePitch > 1f && gamePitch < 90f, "game pitch " + gamePitch);
        Vector3 view = Camera(player).rotation.eulerAngles;
        // The final view takes its x from the game's pitch and its y from the head's 30 degrees of
        // yaw.
        Assert.Equal(gamePitch, view.x, 1);
        Assert.Equal(30f, view.y, 1);
    }

    [Fact]
    public void V4_HeadYawDuringAVaultIsNotCarriedOverAndTheBodyRealignsAfter()
    {
        var player = StartPlayer();
        // Puts the player straight into a vault toward an edge 0.5 m up and 1 m ahead.
        player.SetState(typeof(Player_State_Vaulting), new Player_Behavior_Vaulting.VaultData { EdgeTopPosition = player.transform.position + new Vector3(0f, 0.5f, 1f) });
        Head(10f);
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Vaulting>(player.CurrentState);
        // The head's 10 degrees are not applied to the body while the vault runs.
        Assert.Equal(0f, Mathf.DeltaAngle(0f, player.transform.eulerAngles.y), 1);

        // Two more frames end the vault, and the body then takes the 10 degrees at once, with a
        // log line naming the vault.
        EngineHost.RunFrames(2);
        Assert.IsNotType<Player_State_Vaulting>(player.CurrentState);
        Assert.Equal(10f, player.transform.eulerAngles.y, 1);
        Assert.True(Logged("to match the view (after a vault)"));
    }

    [Fact]
    public void V4_PitchOffLeavesTheCameraToTheHeadAndKeepsTheGamesRotation()
    {
        Config("look", "pitch=0");
        var player = StartPlayer();

        ReInput.players.GetPlayer(0).SetAxis("LookVertical", -1f);
        EngineHost.RunFrames(5);

        // With pitch=0 the game still keeps its rotation, which LookFix reports. The camera's own
        // localRotation stays identity, so the head alone sets the view.
        Assert.NotEqual(Quaternion.identity, LookFix.GetLocalRotation(Camera(player)));
        Assert.Equal(Quaternion.identity, Camera(player).localRotation);
    }

    [Fact]
    public void V4_RecentreByHomeKeyOrAHeldPadCentreAndTheDashboardFailsSoftOffWindows()
    {
        var player = StartPlayer();
        // StartPlayer already caused one recentre.
        Assert.Single(XRStandIn.Recenters);

        PlayerWorld.Tap(KeyCode.Home);
        Assert.Equal(2, XRStandIn.Recenters.Count);
        Assert.True(Logged("height: recentred (Home key)"));

        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxisClick, true);
        // Holding the centre click for 55 frames gives the third recentre and a pulse of amplitude
        // 0.8.
        EngineHost.RunFrames(55);
        Assert.Equal(3, XRStandIn.Recenters.Count);
        Assert.True(Logged("recentred (wand trackpad centre held)"));
        Assert.Contains(XRStandIn.HapticImpulses, h => h.Amplitude == 0.8f);

        // The head turned 90 degrees in one frame: a recentre by the runtime, not a turn of the body.
        Head(90f);
        EngineHost.RunFrame();
        Assert.True(Logged("the headset recentred"));

        // Pressing End tries the dashboard. Off Windows the test expects a log line and no
        // exception, since a throw would fail the test.
        Input.SetKey(KeyCode.End, true);
        EngineHost.RunFrame();
        Assert.True(Logged("[StereoFix] dashboard: openvr_api unreachable"));
    }

    [Fact]
    public void V5_TheAntialiasingOverrideComesFromTheConfigWhileTheHeadsetPresents()
    {
        // With aa=smaa and smaa=medium, the camera's layer switches to SMAA at medium quality.
        Config("aa", "aa=smaa", "smaa=medium");
        var player = StartPlayer();
        var layer = Camera(player).GetComponent<PostProcessLayer>();
        Assert.Equal(PostProcessLayer.Antialiasing.SubpixelMorphologicalAntialiasing, layer.antialiasingMode);
        Assert.Equal(SubpixelMorphologicalAntialiasing.Quality.Medium, layer.subpixelMorphologicalAntialiasing.quality);

        Config("aa", "aa=fxaa");
        // Config rewrites the file, and its write time is moved 5 s forward so a check on the
        // file's time sees a change. Within 60 frames the mode becomes FXAA.
        File.SetLastWriteTimeUtc(Path.Combine(GameScenes.GameFolder, "StereoFix.aa.txt"), DateTime.UtcNow.AddSeconds(5));
        EngineHost.RunFrames(60);
        Assert.Equal(PostProcessLayer.Antialiasing.FastApproximateAntialiasing, layer.antialiasingMode);

        XRStandIn.Enable(false);
        EngineHost.RunFrame();
        // With the headset off, the mode goes back to None, the game's own mode here as the next
        // test shows.
        Assert.Equal(PostProcessLayer.Antialiasing.None, layer.antialiasingMode);
    }

    [Fact]
    public void V5_AnUnknownModeLeavesTheGamesAntialiasing()
    {
        Config("aa", "aa=msaa8");
        var player = StartPlayer();
        // msaa8 is not one of the modes the layer's override accepts, so the game's None stays.
        Assert.Equal(PostProcessLayer.Antialiasing.None, Camera(player).GetComponent<PostProcessLayer>().antialiasingMode);
    }

    [Fact]
    public void V6_TheMenuGoesToWorldSpaceBeforeTheHeadAndTheWandsNavigateIt()
    {
        var player = StartPlayer();
        var menu = player.Common.MenuManager;
        var canvas = menu.MainCanvas;
        // The menu canvas is in world space and drawn by the mod's UI camera. The resume button is
        // on the canvas layer, and the main camera's culling mask leaves that layer out, so only
        // the UI camera draws the menu.
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        Assert.Equal("StereoFixUICamera", canvas.worldCamera.name);
        Assert.Equal(canvas.gameObject.layer, menu.ResumeButton.layer);
        Assert.Equal(0, Camera(player).GetComponent<UnityEngine.Camera>().cullingMask & (1 << canvas.gameObject.layer));

        // Pressing and then releasing the left primary button over two frames opens the main menu.
        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.primaryButton, true);
        EngineHost.RunFrame();
        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.primaryButton, false);
        EngineHost.RunFrame();
        Assert.Equal(MenuManager.MenuType.MainMenu, menu.CurrentMenu);
        Vector3 ahead = canvas.transform.position - Camera(player).position;
        // The canvas is placed 1.8 m along the camera's forward direction.
        Assert.Equal(1.8f, Vector3.Dot(ahead, Camera(player).forward), 2);

        Assert.Same(menu.ResumeButton, EventSystem.current.currentSelectedGameObject); // the opened menu took the focus
        // With the right pad clicked, a push down moves the focus to the retry button and a push
        // up moves it back.
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxisClick, true);
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxis, new Vector2(0f, -0.9f));
        EngineHost.RunFrame();
        Assert.Same(menu.RetryPuzzleButton, EventSystem.current.currentSelectedGameObject);
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxis, new Vector2(0f, 0.9f));
        EngineHost.RunFrame();
        Assert.Same(menu.ResumeButton, EventSystem.current.currentSelectedGameObject);

        // The click is released before the trigger, so the trigger presses the focused resume
        // button, which closes the menu.
        XRStandIn.SetFeature(XRNode.RightHand, CommonUsages.primary2DAxisClick, false);
        Trigger(XRNode.RightHand, 1f);
        EngineHost.RunFrames(2);
        Assert.Equal(MenuManager.MenuType.None, menu.CurrentMenu);

        XRStandIn.Enable(false);
        EngineHost.RunFrame();
        // With the headset off, the canvas is flat again and the UI camera is gone.
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);
        Assert.Null(GameObject.Find("StereoFixUICamera"));
    }

    [Fact]
    public void V6_ModeOffInTheMenuConfigLeavesTheMenuFlat()
    {
        Config("menu", "mode=-1");
        var player = StartPlayer();
        Assert.Equal(RenderMode.ScreenSpaceOverlay, player.Common.MenuManager.MainCanvas.renderMode);
    }

    // Issue 23 item 21: a fade change away from mirror left the game's fade image disabled after the re-conversion.
    [Fact]
    public void V6_LeavingTheMirroredFadeGivesTheGameItsFadeImageBack()
    {
        // With fade=mirror the game's fade image is disabled. After fade=off and 30 frames it must
        // be enabled again.
        Config("menu", "fade=mirror");
        var fade = StartPlayer().Common.MenuManager.FadeImage;
        Assert.False(fade.enabled);
        Config("menu", "fade=off");
        EngineHost.RunFrames(30);
        Assert.True(fade.enabled);
    }

    [Fact]
    public void V7_ACaptureWritesEachEyeToPng()
    {
        Config("capture", "0.2", "-1", "1", "0");
        StartPlayer();
        // The 160x90 size set here is the size that every capture file name carries.
        Screen.SetResolution(160, 90, false);
        EngineHost.RunFrames(15);

        var shots = Directory.GetFiles(Path.Combine(GameScenes.GameFolder, "StereoFixCaptures"), "*.png").Select(Path.GetFileName).OrderBy(n => n).ToList();
        // Six files: for each eye, one of the menu and one post-processed image for each of
        // MainCamera and the UI camera.
        Assert.Equal(new[] { "left_menu_160x90.png", "left_post_MainCamera_160x90.png", "left_post_StereoFixUICamera_160x90.png",
            "right_menu_160x90.png", "right_post_MainCamera_160x90.png", "right_post_StereoFixUICamera_160x90.png" }, shots);
        var png = File.ReadAllBytes(Path.Combine(GameScenes.GameFolder, "StereoFixCaptures", shots[0]));
        // These are the first four bytes of the standard PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.True(Logged("Capture: done, 1 frame(s)"));
    }

    [Fact]
    public void V7_NoCaptureWithoutTheFileOrWithoutStereo()
    {
        StartPlayer();
        // With no capture file, no capture folder is created.
        Assert.False(Directory.Exists(Path.Combine(GameScenes.GameFolder, "StereoFixCaptures")));

        // The capture file exists but the headset is off, so there is still no folder.
        Config("capture", "0");
        XRStandIn.Enable(false);
        EngineHost.RunFrames(3);
        Assert.False(Directory.Exists(Path.Combine(GameScenes.GameFolder, "StereoFixCaptures")));
    }

    [Fact]
    public void V7_DiagLogsTheWandsAndTheirButtons()
    {
        Config("hands", "diag=1");
        StartPlayer();

        Trigger(XRNode.RightHand, 1f);
        EngineHost.RunFrames(2);

        // diag=1 logs that it is on with the OpenVR device, and it logs the trigger press as well.
        Assert.True(Logged("[StereoFix] hands diag: on, device OpenVR"));
        Assert.True(Logged("Trigger on"));
    }

    [Fact]
    public void V1_V7_WithTheHeadsetOffTheHooksPassTheGameThrough()
    {
        // Every hand, antialiasing and capture option is set, yet with xr false the game's own
        // behaviour must come through unchanged.
        Config("hands", "carryhand=1", "fakehand=1");
        Config("aa", "aa=taa");
        Config("capture", "0");
        var player = StartPlayer(xr: false);
        var pad = ReInput.players.GetPlayer(0);
        var camera = Camera(player);
        var input = player.Common.PlayerInput;

        pad.SetAxis("MoveVertical", 1f);
        pad.SetAxis("LookVertical", -1f);
        EngineHost.RunFrames(5);
        pad.SetAxis("LookVertical", 0f);
        // The pad's movement reaches the game as is, and the player walks along +z with no
        // sideways drift.
        Assert.Equal(new Vector2(0f, 1f), input.GetMovementVector());
        Assert.True(player.transform.position.z > 0.1f);
        Assert.Equal(0f, player.transform.position.x, 4);
        Assert.NotEqual(Quaternion.identity, camera.localRotation);
        // The camera's rotation and LookFix's reading match, and the aim comes from the camera
        // itself.
        Assert.Equal(camera.localRotation, LookFix.GetLocalRotation(camera));
        Assert.Equal(camera.position, Hands.AimOrigin(camera));
        Assert.Equal(camera.forward, Hands.AimForward(camera));
        // With no wands, the glyphs stay on the keyboard.
        Assert.Equal(InputHardwareType.Keyboard, input.GetCurrentHardwareType());
        Assert.False(input.IsCurrentControllerAJoystick());

        pad.VibrationCalls.Clear();
        player.GetComponentInChildren<XboxVibration>().ImpulseVibration(0.5f, 0.2f);
        EngineHost.RunFrame();
        Assert.Equal(2, pad.VibrationCalls.Count);
        // Even with aa=taa, antialiasing stays None, and the menu and crosshair stay as the game
        // draws them.
        Assert.Equal(PostProcessLayer.Antialiasing.None, camera.GetComponent<PostProcessLayer>().antialiasingMode);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, player.Common.MenuManager.MainCanvas.renderMode);
        Assert.Equal(1f, player.GetComponentInChildren<GameplayGUIManager>().CrosshairImage.GetComponent<CanvasGroup>().alpha);
        Assert.Empty(XRStandIn.HapticImpulses);
        Assert.Empty(XRStandIn.Recenters);
        Assert.False(Directory.Exists(Path.Combine(GameScenes.GameFolder, "StereoFixCaptures")));
    }
}
