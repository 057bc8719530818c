/*
 * Provides the mod's test base and tests that call the mod's static hooks directly, without a
 * player rig. StereoFixTest's constructor runs after GameTest's Clear. It deletes the per-process
 * temp folder, recreates Game_Data inside it, and points EngineHost.DataPath there. Its helpers
 * write config files, turn on a headset and two wands, hold a thumb on a trackpad, set a trigger
 * and search the log. V1_V8_StereoFixTests reads wand input through an InputRewired on player 0.
 * For the render hooks it subscribes to Camera.onPreCull and Camera.onPreRender, so the hooks run
 * once per rendered eye.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using StereoFix;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

// The VR mod's tests: each gives the game a folder of its own for the mod's StereoFix.*.txt files (GameTest starts
// the mod's statics afresh, as a new process would).
public abstract class StereoFixTest : GameTest
{
    /// <summary>
    /// The folder name includes the process id, so each process has its own folder. Every test in
    /// the process reuses the same path, and the constructor wipes it.
    /// </summary>
    protected static readonly string GameFolder = Path.Combine(Path.GetTempPath(), "StereoFixTests-" + Environment.ProcessId);

    protected StereoFixTest()
    {
        // The recursive delete removes the config files and captures left by the previous test.
        if (Directory.Exists(GameFolder)) Directory.Delete(GameFolder, true);
        Directory.CreateDirectory(Path.Combine(GameFolder, "Game_Data"));
        // Game_Data sits one level down, so Config's "..", taken from Application.dataPath, lands
        // in the game folder.
        EngineHost.DataPath = Path.Combine(GameFolder, "Game_Data");
    }

    // A config file beside the game, where the mod looks for it.
    protected static void Config(string name, params string[] lines)
        => File.WriteAllLines(Path.Combine(Path.GetFullPath(Path.Combine(Application.dataPath, "..")), "StereoFix." + name + ".txt"), lines);

    // A headset at standing height looking ahead, and two Vive wands held in front.
    protected static void XrOn()
    {
        // Both wands sit 0.3 m ahead at 1.2 m height, 0.2 m either side of centre, with no
        // rotation. Tests that aim turn the right wand afterwards.
        XRStandIn.Enable(true);
        XRStandIn.ConnectHead();
        XRStandIn.SetNode(XRNode.Head, new Vector3(0f, 1.7f, 0f), Quaternion.identity);
        XRStandIn.ConnectWand(XRNode.LeftHand);
        XRStandIn.SetNode(XRNode.LeftHand, new Vector3(-0.2f, 1.2f, 0.3f), Quaternion.identity);
        XRStandIn.ConnectWand(XRNode.RightHand);
        XRStandIn.SetNode(XRNode.RightHand, new Vector3(0.2f, 1.2f, 0.3f), Quaternion.identity);
    }

    // A thumb on the trackpad moves a little every frame.
    protected static void Thumb(XRNode hand, Vector2 pad, int frames)
    {
        XRStandIn.SetFeature(hand, CommonUsages.primary2DAxisTouch, true);
        for (int i = 0; i < frames; i++)
        {
            // On odd frames, 0.002 is added to y, so the value never stays still. The walk-stop
            // test shows that a touch which stops moving ends the walk.
            XRStandIn.SetFeature(hand, CommonUsages.primary2DAxis, pad + new Vector2(0f, (i % 2) * 0.002f));
            EngineHost.RunFrame();
        }
    }

    /// <summary>
    /// Only sets the value, which takes effect on the next frame that is run.
    /// </summary>
    protected static void Trigger(XRNode hand, float value) => XRStandIn.SetFeature(hand, CommonUsages.trigger, value);

    /// <summary>
    /// A substring match against any log line, so the text does not have to be the whole line.
    /// </summary>
    protected static bool Logged(string text) => EngineHost.Log.Exists(line => line.Contains(text));
}

public class V1_V8_StereoFixTests : StereoFixTest
{
    readonly InputRewired _input;

    /// <summary>
    /// Built after GameTest.Clear has reset ReInput, so it wraps player 0 as that reset left it.
    /// </summary>
    public V1_V8_StereoFixTests() { _input = new InputRewired(ReInput.players.GetPlayer(0)); }

    [Fact]
    public void V1_WandsWalkAndPressThroughTheGameInput()
    {
        XrOn();

        Thumb(XRNode.LeftHand, new Vector2(0.05f, 0.9f), 3);
        // A pad at (0.05, 0.9) gives (0, 1): the small sideways part is dropped and forward
        // becomes full.
        Assert.Equal(new Vector2(0f, 1f), _input.GetMovementVector());
        Assert.True(_input.GetMove());

        Trigger(XRNode.RightHand, 1f);
        EngineHost.RunFrame();
        // Down is true only in the frame of the press. At 0.5 the trigger still counts as held,
        // and at 0.1 it reports up, so release lies below 0.5.
        Assert.True(_input.GetInteractDown());
        EngineHost.RunFrame();
        Assert.False(_input.GetInteractDown());
        Assert.True(_input.GetInteract());
        Trigger(XRNode.RightHand, 0.5f);
        EngineHost.RunFrame();
        Assert.True(_input.GetInteract());
        Trigger(XRNode.RightHand, 0.1f);
        EngineHost.RunFrame();
        Assert.True(_input.GetInteractUp());

        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.gripButton, true);
        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.primaryButton, true);
        EngineHost.RunFrame();
        // Left grip and left primary in one frame give jump, menu back and menu button together.
        // The wands also report an XboxOne joystick for glyphs.
        Assert.True(_input.GetJumpDown());
        Assert.True(_input.GetMenuBackButton());
        Assert.True(_input.GetMenuButtonDown());
        Assert.True(_input.IsCurrentControllerAJoystick());
        Assert.Equal(InputHardwareType.XboxOne, _input.GetCurrentHardwareType());
    }

    [Fact]
    public void V1_TheKeyboardTakesBackTheGlyphsAndTheGameKeepsItsOwnStick()
    {
        XrOn();
        Trigger(XRNode.RightHand, 1f);
        EngineHost.RunFrame();
        Assert.Equal(InputHardwareType.XboxOne, _input.GetCurrentHardwareType());

        Trigger(XRNode.RightHand, 0f);
        // A keyboard button takes the glyphs back. The game's own 0.8 on the axis is passed
        // through as is, not rounded up as the wand's push is.
        ReInput.controllers.Keyboard.SetButton(5, true);
        ReInput.players.GetPlayer(0).SetAxis("MoveVertical", 0.8f);
        EngineHost.RunFrame();
        Assert.Equal(InputHardwareType.Keyboard, _input.GetCurrentHardwareType());
        Assert.False(_input.IsCurrentControllerAJoystick());
        Assert.Equal(new Vector2(0f, 0.8f), _input.GetMovementVector());
    }

    [Fact]
    public void V1_AHandDeviceWithoutATriggerIsNotAWand()
    {
        XRStandIn.Enable(true);
        // The device has a 2D axis and touch but no trigger, so the thumb moves nothing and the
        // hardware stays non-joystick.
        XRStandIn.ConnectDevice(XRNode.LeftHand, "Tracker", InputDeviceRole.LeftHanded, 0,
            (InputFeatureUsage)CommonUsages.primary2DAxis, (InputFeatureUsage)CommonUsages.primary2DAxisTouch);
        Thumb(XRNode.LeftHand, new Vector2(0f, 0.9f), 3);

        Assert.Equal(Vector2.zero, _input.GetMovementVector());
        Assert.False(_input.IsCurrentControllerAJoystick());
    }

    [Fact]
    public void V1_ATouchThatNoLongerMovesLikeAThumbStopsTheWalk()
    {
        XrOn();
        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.primary2DAxisTouch, true);
        XRStandIn.SetFeature(XRNode.LeftHand, CommonUsages.primary2DAxis, new Vector2(0f, 0.9f));
        EngineHost.RunFrame();
        Assert.Equal(new Vector2(0f, 1f), _input.GetMovementVector());

        // The touch stays at 0.9 with no change. After 40 still frames the walk stops and the
        // reason is logged.
        EngineHost.RunFrames(40);
        Assert.Equal(Vector2.zero, _input.GetMovementVector());
        Assert.True(Logged("walking stopped until it moves like a thumb"));
    }

    // The render assets call these while each eye renders; here a camera callback stands where they would.
    [Fact]
    public void V8_EyeMatricesAndPerEyeAnswersFollowTheEyeBeingRendered()
    {
        XrOn();
        var camera = new GameObject("Eye").AddComponent<Camera>();
        camera.transform.position = new Vector3(1f, 2f, 3f);
        var projection = camera.projectionMatrix;
        // Left gets -0.1 and right +0.1 in m02, so the two eyes' projections can be told apart in
        // the lists.
        projection.m02 = -0.1f;
        camera.SetStereoProjectionMatrix(Camera.StereoscopicEye.Left, projection);
        projection.m02 = 0.1f;
        camera.SetStereoProjectionMatrix(Camera.StereoscopicEye.Right, projection);
        var views = new List<Matrix4x4>();
        var projections = new List<Matrix4x4>();
        var targets = new List<StereoTargetEyeMask>();
        var keep = new List<bool>();
        // Called once per eye render, so the lists fill in render order.
        Camera.onPreRender += c =>
        {
            views.Add(StereoCamera.WorldToCameraMatrix(c));
            projections.Add(StereoCamera.ProjectionMatrix(c));
            targets.Add(HxVolumetricFix.StereoTargetEye(c));
            keep.Add(DecaliciousFix.KeepDecalsForNextEye(c));
        };

        EngineHost.RunFrame();

        Assert.Equal(new[] { camera.GetStereoViewMatrix(Camera.StereoscopicEye.Left), camera.GetStereoViewMatrix(Camera.StereoscopicEye.Right) }, views);
        Assert.NotEqual(views[0], views[1]);
        Assert.Equal(-0.1f, projections[0].m02);
        Assert.Equal(0.1f, projections[1].m02);
        Assert.Equal(new[] { StereoTargetEyeMask.Left, StereoTargetEyeMask.Right }, targets);
        // Decals are kept after the left eye for the right one, and not after the right eye.
        Assert.Equal(new[] { true, false }, keep);
        Assert.Equal(0f, HxVolumetricFix.StereoSeparation(camera));
        Assert.True(TemporalReprojectionFix.ResolveThroughTemporary(camera));

        XRStandIn.Enable(false);
        views.Clear(); projections.Clear(); targets.Clear(); keep.Clear();
        // With the headset off, one mono render gives the camera's own matrices, Both, no decal
        // keeping and no temporary resolve.
        EngineHost.RunFrame();

        Assert.Equal(new[] { camera.worldToCameraMatrix }, views);
        Assert.Equal(new[] { camera.projectionMatrix }, projections);
        Assert.Equal(new[] { StereoTargetEyeMask.Both }, targets);
        Assert.Equal(new[] { false }, keep);
        Assert.Equal(camera.stereoSeparation, HxVolumetricFix.StereoSeparation(camera));
        Assert.False(TemporalReprojectionFix.ResolveThroughTemporary(camera));
    }

    [Fact]
    public void V8_SinglePassRendersBothEyesAsOne()
    {
        XrOn();
        XRStandIn.SetStereoRenderingMode(XRSettings.StereoRenderingMode.SinglePass);
        var camera = new GameObject("Eye").AddComponent<Camera>();
        var targets = new List<StereoTargetEyeMask>();
        var keep = new List<bool>();
        var cull = new List<bool>();
        Camera.onPreCull += c => cull.Add(HxVolumetricFix.BuildInPreCull(c));
        Camera.onPreRender += c => { targets.Add(HxVolumetricFix.StereoTargetEye(c)); keep.Add(DecaliciousFix.KeepDecalsForNextEye(c)); };

        EngineHost.RunFrame();

        Assert.False(StereoCamera.IsMultiPass(camera));
        // Single pass gives one render, so there is no next eye to keep decals for, and the
        // volumetrics are built at cull.
        Assert.Equal(new[] { StereoTargetEyeMask.Both }, targets); // one render for both eyes
        Assert.Equal(new[] { false }, keep);
        Assert.Equal(new[] { true }, cull);
    }

    [Fact]
    public void V8_VolumetricShadowCastersDrawOnceAFrameAndUncachedBeamsLoseShadows()
    {
        XrOn();
        var camera = new GameObject("Eye").AddComponent<Camera>();
        var light = new GameObject("Beam").AddComponent<HxVolumetricLight>();
        light.gameObject.AddComponent<Light>();
        var mesh = new Mesh();
        var material = new Material(Shader.Find("Standard"));
        var cull = new List<bool>();
        var perEye = new List<bool>();
        // Only the test camera is recorded, since the filter keeps out any other camera that
        // renders.
        Camera.onPreCull += c => { if (c == camera) cull.Add(HxVolumetricFix.BuildInPreCull(c)); };
        Camera.onPreRender += c =>
        {
            perEye.Add(HxVolumetricFix.BuildInPreRender(c));
            HxVolumetricFix.DrawShadowCasterTRS(mesh, Vector3.zero, Quaternion.identity, material, 0, c, 0, null, true);
        };
        EngineHost.RunFrame();
        // The first frame's draws are left out of the count.
        int before = Graphics.DrawMeshCount;

        EngineHost.RunFrames(3);

        // Three frames, each rendering two eyes that both call DrawShadowCasterTRS, give three
        // draws, so a caster is drawn once per frame. The uncached beam's shadows are turned off.
        Assert.Equal(3, Graphics.DrawMeshCount - before);
        Assert.All(cull, Assert.False);
        Assert.All(perEye, Assert.True);
        Assert.False(light.Shadows);
    }

    [Fact]
    public void V8_CaptureModeZeroBuildsVolumetricsOnceAtCull()
    {
        // Builds in capture mode 0, where the volumetrics are built at cull, not per eye, and the
        // light keeps its shadows.
        Config("capture", "1000", "0");
        XrOn();
        var camera = new GameObject("Eye").AddComponent<Camera>();
        var light = new GameObject("Beam").AddComponent<HxVolumetricLight>();
        var cull = new List<bool>();
        var perEye = new List<bool>();
        Camera.onPreCull += c => cull.Add(HxVolumetricFix.BuildInPreCull(c));
        Camera.onPreRender += c => perEye.Add(HxVolumetricFix.BuildInPreRender(c));

        EngineHost.RunFrame();

        Assert.All(cull, Assert.True);
        Assert.All(perEye, Assert.False);
        Assert.True(light.Shadows);
        Assert.True(Logged("building once at cull time"));
    }

    [Fact]
    public void V8_ReflectionCornerRaysAndTheViewportQuad()
    {
        XrOn();
        var camera = new GameObject("Eye").AddComponent<Camera>();
        var source = new RenderTexture(64, 64, 0);
        var dest = new RenderTexture(64, 64, 0);
        var material = new Material(Shader.Find("Hidden/SSR"));
        var written = new List<RenderTexture>();
        var bottomLeftTopRight = new List<Vector3>();
        camera.farClipPlane = 10f;
        // Identity projections leaning +0.5 and -0.5 in m02 shift each eye's frustum sideways.
        foreach (var (eye, lean) in new[] { (Camera.StereoscopicEye.Left, 0.5f), (Camera.StereoscopicEye.Right, -0.5f) })
        {
            var projection = Matrix4x4.identity;
            projection.m02 = lean;
            camera.SetStereoProjectionMatrix(eye, projection);
        }
        Camera.onPreRender += c =>
        {
            SsrFix.RaycastCornerBlit(c, source, dest, material);
            written.Add(RenderTexture.active);
            // Records the second entry of vertices 0 and 2 of the quad, which the list name calls
            // bottom-left and top-right.
            bottomLeftTopRight.AddRange(new[] { GL.Vertices[0][1], GL.Vertices[2][1] });
        };
        EngineHost.RunFrame();

        Assert.Equal(new[] { dest, dest }, written);
        Assert.Same(source, material.GetTexture("_MainTex"));
        Assert.Equal(4, GL.Vertices.Count);
        // At the far plane of 10, each eye's corners span 20 in x and 20 in y. They are shifted +5
        // for the left eye (-5 to 15) and -5 for the right (-15 to 5).
        Assert.Equal(new[] { new Vector3(-5f, -10f, 10f), new Vector3(15f, 10f, 10f), new Vector3(-15f, -10f, 10f), new Vector3(5f, 10f, 10f) }, bottomLeftTopRight);
        Assert.True(Logged("SSR: per-eye corner rays"));

        int before = Graphics.DrawMeshCount;
        StereoQuad.Draw();
        StereoQuad.Draw();
        // Each StereoQuad.Draw call issues one mesh draw, so two calls give two draws.
        Assert.Equal(2, Graphics.DrawMeshCount - before);
    }
}
