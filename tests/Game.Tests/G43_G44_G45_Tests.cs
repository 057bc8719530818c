/*
 * Checks the camera image effects, the vertex spring, the screen-space overlay manager,
 * CustomDebug and performance logging, scene-cache pre-awake scheduling, the virtual joystick,
 * event-log counters, screenshots, the trailer pointer, the developer commentary toggle and the
 * touch controls. OnCamera builds a camera that carries one effect. The render tests then run a
 * frame and inspect Graphics.BlitCount and Graphics.LastBlitMaterial. The other tests drive the
 * game through PlayerWorld or MenuRun and assert on EngineHost.Log, the UberLogger entries and
 * static game state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class G43_G44_G45_Tests : GameTest
{
    /// <summary>
    /// Adds a Camera and then T to one object inside EngineHost.Build. The setup runs on the new
    /// component before it is returned, so its settings exist before the first frame.
    /// </summary>
    static T OnCamera<T>(System.Action<T> setup = null) where T : Component
    {
        T effect = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Camera");
            go.AddComponent<Camera>();
            effect = go.AddComponent<T>();
            setup?.Invoke(effect);
        });
        return effect;
    }

    [Fact]
    public void G43_ToonEdgeDetectionBlitsWithItsSettingsAndQuality()
    {
        var toon = OnCamera<ToonEdgeDetection>(t => t.EdgeThickness = 1.25f);
        // The count is taken before the frame, so any blit during that frame raises it.
        int blits = Graphics.BlitCount;
        EngineHost.RunFrame();

        Assert.True(Graphics.BlitCount > blits);
        var mat = Graphics.LastBlitMaterial;
        // Without a quality call the Medium shader is expected. EdgeThickness is passed through
        // unchanged, and the camera is switched to DepthNormals.
        Assert.Equal("Hidden/ToonEdgeDetection_Medium", mat.shader.name);
        Assert.Equal(1.25f, mat.GetFloat("_EdgeThickness"));
        // _TargetTexelSize is expected to hold 1920 and 1080 in x and y, with z and w at 0.
        Assert.Equal(new Vector4(1920, 1080, 0, 0), mat.GetVector("_TargetTexelSize"));
        Assert.Equal(DepthTextureMode.DepthNormals, toon.GetComponent<Camera>().depthTextureMode);

        // Quality 2 selects the High shader. The debug dark value 0.2 reaches the shader as x of
        // _DarkEdgesColor only after SetNewColors and a rendered frame.
        toon.SetEdgeDetectionQuality(2);
        toon.DarkEdgesColor_Debug = 0.2f;
        toon.SetNewColors();
        EngineHost.RunFrame();
        Assert.Equal("Hidden/ToonEdgeDetection_High", Graphics.LastBlitMaterial.shader.name);
        Assert.Equal(0.2f, Graphics.LastBlitMaterial.GetVector("_DarkEdgesColor").x, 4);

        toon.ResetToDefaultColors();
        // ResetToDefaultColors brings the dark edge colour back to Color.gray.
        Assert.Equal(Color.gray, toon.DarkEdgesColor);
    }

    [Fact]
    public void G43_NoirEdgeDetectionsPassTheirSettingsToTheirShaders()
    {
        var binary = OnCamera<BinaryNoirEdgeDetection>(b => b.DepthSensitivity = 0.75f);
        EngineHost.RunFrame();
        Assert.Equal("Hidden/BinaryNoirEdgeDetection", Graphics.LastBlitMaterial.shader.name);
        // The shader receives 0.25, which matches 1 − 0.75 for this setting.
        Assert.Equal(0.25f, Graphics.LastBlitMaterial.GetFloat("_DepthSensitivity"), 4);
        // Deactivating the binary camera ensures the next LastBlitMaterial comes from the soft
        // camera.
        binary.gameObject.SetActive(false);

        OnCamera<SoftNoirEdgeDetection>(s => s.Softness = 5);
        EngineHost.RunFrame();
        Assert.Equal("Hidden/SoftNoirEdgeDetection", Graphics.LastBlitMaterial.shader.name);
        // Softness 5 arrives unchanged as _OffsetsToUse.
        Assert.Equal(5f, Graphics.LastBlitMaterial.GetFloat("_OffsetsToUse"));
    }

    [Fact]
    public void G43_ShadowDeathEffectDissolvesOverItsDurationAndStops()
    {
        var effect = OnCamera<ShadowDeathEffect>(e => e.EffectDuration = 0.5f);
        EngineHost.RunFrame();
        // Before StartEffect the level stays at 0.
        Assert.Equal(0f, effect.ShadowDeathMat.GetFloat("_Level"));

        effect.StartEffect();
        EngineHost.RunFrames(10);
        // With a duration of 0.5 s, 10 frames (0.2 s) give 0.4. Thirty more frames clamp the level
        // at 1, and the material is still the one being blitted.
        Assert.Equal(0.4f, effect.ShadowDeathMat.GetFloat("_Level"), 3);
        EngineHost.RunFrames(30);
        Assert.Equal(1f, effect.ShadowDeathMat.GetFloat("_Level"));
        Assert.Same(effect.ShadowDeathMat, Graphics.LastBlitMaterial);

        effect.StopEffect();
        EngineHost.RunFrame();
        // StopEffect has reset the level to 0 by the next frame.
        Assert.Equal(0f, effect.ShadowDeathMat.GetFloat("_Level"));
    }

    [Fact]
    public void G43_VertexSpringBendsAfterAMoveAndSettles()
    {
        VertexSpring spring = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Plant");
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Plant"));
            spring = go.AddComponent<VertexSpring>();
        });
        EngineHost.RunFrame();
        // The material is read after the first frame, and the test keeps that same instance for
        // every later check.
        var material = spring.GetComponent<Renderer>().material;
        Assert.Equal(0f, ((Vector3)material.GetVector("_BendParams")).magnitude, 4);

        spring.transform.position = new Vector3(1, 0, 0);
        EngineHost.RunFrames(2);
        // Two frames after moving 1 along +x, the bend x drops below -0.5, opposite to the move.
        // After 400 more frames it has settled back to 0.
        Assert.True(material.GetVector("_BendParams").x < -0.5f);
        EngineHost.RunFrames(400);
        Assert.Equal(0f, material.GetVector("_BendParams").x, 2);
    }

    [Fact]
    public void G43_ScreenSpaceManagerBuildsItsOverlayCameraAndMapsPoints()
    {
        var cameraPrefab = EngineHost.CreatePrefab("OverlayCamera");
        cameraPrefab.AddComponent<Camera>();
        var logo = EngineHost.CreatePrefab("Logo");
        var inventory = EngineHost.CreatePrefab("Inventory");
        var main = new GameObject("PlayerCamera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        ScreenSpaceObjectManager manager = null;
        EngineHost.Build(() =>
        {
            manager = new GameObject("ScreenSpace").AddComponent<ScreenSpaceObjectManager>();
            // The manager starts at (5,5,5) and is expected at the origin after its first frame.
            manager.transform.position = new Vector3(5, 5, 5);
            manager.CameraPrefab = cameraPrefab;
            manager.AudioLogLogoPrefab = logo;
            manager.InventoryPrefab = inventory;
        });
        EngineHost.RunFrame();

        var overlay = manager.GetComponentInChildren<Camera>();
        Assert.NotNull(overlay);
        Assert.Equal(Vector3.zero, manager.transform.position);
        // The logo instance is expected as the overlay camera's first child, and the inventory
        // instance as a direct child of the manager.
        Assert.Equal("Logo(Clone)", overlay.transform.GetChild(0).name);
        Assert.Contains(manager.transform.Cast<Transform>(), t => t.name == "Inventory(Clone)");

        Vector3 mapped = ScreenSpaceObjectManager.ConvertPosToScreenSpaceCamera(new Vector3(0, 0, 10));
        // The point (0,0,10) is expected at z equal to the overlay's near clip plane times 40,
        // with x and y at 0.
        Assert.Equal(new Vector3(0, 0, overlay.nearClipPlane * 40f), mapped);
        // The main camera tagged earlier means the missing-reference message must not appear.
        Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Needs camera references"));
    }

    [Fact]
    public void G44_CustomDebugLogsOnItsChannelWithSceneAndFrame()
    {
        // Taking the count first means only entries written by this test are inspected.
        int before = UberLogger.Logger.Entries.Count;
        EngineHost.RunFrames(3);
        CustomDebug.Log("beam made", DebugType.Audio);
        CustomDebug.LogError("beam broke", DebugType.Triggers);

        var entries = UberLogger.Logger.Entries.Skip(before).ToList();
        Assert.Equal("Audio", entries[0].Channel);
        // The message starts with the text, then empty brackets, then the channel in brackets,
        // then further bracketed data that includes the current frame.
        Assert.StartsWith("beam made [] [Audio] [", entries[0].Message);
        Assert.Contains("[Frame " + Time.frameCount + "]", entries[0].Message);
        Assert.Equal(UberLogger.LogSeverity.Error, entries[1].Severity);
        // The error also reaches EngineHost.Log with an "Error: " prefix.
        Assert.Contains(EngineHost.Log, l => l.StartsWith("Error: beam broke [] [Triggers]"));
    }

    [Fact]
    public void G44_PerformanceLoggerTimesSceneLoadingOnlyWhenOn()
    {
        var logger = new GameObject("PerformanceLogger").AddComponent<PerformanceLogger>();
        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingEnd); // no Begin: nothing to time
        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingBegin);
        EngineHost.RunFrames(5);
        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingEnd);
        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingEnd); // no new Begin
        // Only the matched Begin and End are timed. Five frames take well under a second, so the
        // time starts with "0.", and the line carries the [Optimization] tag.
        Assert.Single(EngineHost.Log, l => l.StartsWith("Scene loading took 0.") && l.Contains("[Optimization]"));

        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingBegin);
        logger.UsePerformanceLogger = false;
        // An End while UsePerformanceLogger is false is not logged. After deactivation, Instance
        // is null and the next End is dropped too, so one line remains.
        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingEnd);
        logger.UsePerformanceLogger = true;
        logger.gameObject.SetActive(false);
        Assert.Null(PerformanceLogger.Instance);
        CustomDebug.ReportEvent(PerformanceEventType.SceneLoadingEnd);
        Assert.Single(EngineHost.Log, l => l.StartsWith("Scene loading took"));
    }

    [Fact]
    public void G45_SceneCacheRunsEachPreAwakeOnItsOwnFrames()
    {
        var cache = new GameObject("SceneCache").AddComponent<SceneCacheManager>();
        cache.FrameDelay = 3;
        new GameObject("Expensive1").AddComponent<VeryExpensiveScript>();
        new GameObject("Expensive2").AddComponent<VeryExpensiveScript>();

        cache.FindAllPreAwakes();
        Assert.Contains("Found 2 IPreAwakes", EngineHost.Log);
        // The first call runs one pre-awake at once. The second runs after the 3-frame FrameDelay,
        // and the closing message appears only after another 3 frames.
        cache.CallStackLoopEachFrame();
        Assert.Single(EngineHost.Log, l => l.StartsWith("Finished expensive method"));
        EngineHost.RunFrames(3);
        Assert.Equal(2, EngineHost.Log.Count(l => l.StartsWith("Finished expensive method")));
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("------------ Called stack loop each frame"));
        EngineHost.RunFrames(3);

        Assert.Equal(2, EngineHost.Log.Count(l => l.StartsWith("Finished expensive method")));
        Assert.Contains(EngineHost.Log, l => l.StartsWith("------------ Called stack loop each frame"));
        Assert.Empty(cache.PreAwakeStack);
        // Three objects remain, the cache and the two scripts, so the cache created nothing
        // lasting.
        Assert.Equal(3, Object.FindObjectsOfType<GameObject>().Length);
    }

    [Fact]
    public void G45_VirtualJoystickIsMadeOnceAndToggled()
    {
        var prefab = EngineHost.CreatePrefab("Joystick");
        var manager = new GameObject("Touch").AddComponent<VirtualJoystickManager>();
        manager.VirtualJoyStickPrefab = prefab;

        manager.ToggleVirtualJoystick(true);
        // The instance is found by its clone name after the first enable.
        var stick = GameObject.Find("Joystick(Clone)");
        manager.ToggleVirtualJoystick(false);
        Assert.False(stick.activeSelf);
        Assert.False(manager.VirtualJoystickEnabled);
        manager.ToggleVirtualJoystick(true);

        Assert.True(stick.activeSelf);
        Assert.True(manager.VirtualJoystickEnabled);
        // Enabling again reuses the same instance rather than creating a second one.
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Joystick(Clone)");
    }

    [Fact]
    public void G44_EventLogCountsJumpsVoiceOversAndTimeAndResets()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        // Baselines are taken because these counters are static and the asserts compare against
        // them.
        int jumps = EventLogManager.TotalJumpCount;
        float time = EventLogManager.TimeInLevel;

        PlayerWorld.Press("Jump");
        EngineHost.RunFrames(60);
        const string vo = "event:/VoiceOver/English/NarratorOne/Independent_IB_Lux_Up_To_Me";
        player.Common.MusicManager.AudioLogPlayer.PlaySpecificAudioLog(new VoiceOverContainer { VoicePath = vo, SubtitlePath = vo });

        Assert.Equal(jumps + 1, EventLogManager.TotalJumpCount);
        Assert.Equal(vo, EventLogManager.RecentVOPlayed);
        Assert.Equal(1f, EventLogManager.VOCurrentlyActive);
        // Sixty frames make at least 1.2 s in the level.
        Assert.True(EventLogManager.TimeInLevel >= time + 1.2f);
        Assert.InRange(EventLogManager.PlayerActivity, 0.85f, 0.9f); // 1 at the jump, fading 0.1 a second

        // ResetAllGlobalData zeroes the static counters and empties RecentVOPlayed.
        player.GetComponentInChildren<EventLogManager>().ResetAllGlobalData();
        Assert.Equal(0, EventLogManager.TotalJumpCount);
        Assert.Equal(0f, EventLogManager.TimeInLevel);
        Assert.Equal("", EventLogManager.RecentVOPlayed);
    }

    [Fact]
    public void G45_ScreenshotKeyWritesAPngOnlyInDebugMode()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: p =>
        {
            var shot = p.AddComponent<ScreenshotCapture>();
            shot.ScreenshotWidth = 32;
            shot.ScreenshotHeight = 18;
        });
        string folder = System.IO.Path.Combine(GameSaveManager.FolderPath, BuildManager.SCREENSHOTS_FOLDER);
        // Files are filtered by write time, with one second of slack, so screenshots older than
        // this test are not counted.
        var start = System.DateTime.Now.AddSeconds(-1);
        System.Func<string[]> newShots = () => System.IO.Directory.Exists(folder)
            ? System.IO.Directory.GetFiles(folder, "Screenshot_*.png").Where(f => System.IO.File.GetLastWriteTime(f) >= start).ToArray() : new string[0];
        // TrailerMode is expected to have enabled ScreenshotCapture.
        GameplayChanger.TrailerMode();
        Assert.True(player.GetComponent<ScreenshotCapture>().enabled);
        // LeftAlt stays held for both taps. Outside debug mode, the first P writes nothing.
        Input.SetKey(KeyCode.LeftAlt, true);
        PlayerWorld.Tap(KeyCode.P);
        EngineHost.RunFrame();
        Assert.Empty(newShots());

        // Once DEBUG_MODE is on, the same key writes exactly one file.
        DebugChanger.DEBUG_MODE = true;
        PlayerWorld.Tap(KeyCode.P);
        EngineHost.RunFrame();
        var file = Assert.Single(newShots());
        // The file's first four bytes are compared with the expected header, not just its
        // extension.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, System.IO.File.ReadAllBytes(file).Take(4));
        // After the shot, ToonEdgeDetection's dark edge red is expected at 0.2.
        Assert.Equal(0.2f, player.Common.ToonEdgeDetection.DarkEdgesColor.r, 3);
        Assert.Contains(EngineHost.Log, l => l == "Screenshot saved: " + file);
    }

    [Fact]
    public void G45_TrailerPointerMovesByKeysAndTheCameraFollowsIt()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        DebugChanger.ToggleTrailerPointer();
        var pointer = Object.FindObjectOfType<TrailerPointer>();
        var body = player.Common.PlayerBodyTransform;
        EngineHost.RunFrame();
        // The pointer appears 2 units in front of the player body.
        Assert.True(Vector3.Distance(body.position + body.forward * 2, pointer.transform.position) < 0.01f);
        Assert.Equal("[Trailer_Pointer]", pointer.name);

        Input.SetKey(KeyCode.RightAlt, true);
        EngineHost.RunFrames(10);
        Input.SetKey(KeyCode.RightAlt, false);
        // Holding RightAlt for 10 frames is expected to raise the pointer to 1 above the body.
        Assert.Equal(body.position.y + 1f, pointer.transform.position.y, 1);

        PlayerWorld.Tap(KeyCode.P);
        EngineHost.RunFrame();
        // P turns the body to face the pointer.
        Assert.True(Vector3.Angle(body.forward, pointer.transform.position - body.position) < 1f);

        var crate = new GameObject("Crate");
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<MeshRenderer>();
        crate.transform.position = pointer.transform.position;
        // L with a crate at the pointer is expected to hide the crate's renderer.
        PlayerWorld.Tap(KeyCode.L);
        Assert.False(crate.GetComponent<MeshRenderer>().enabled);

        DebugChanger.ToggleTrailerPointer();
        Assert.False(pointer.gameObject.activeSelf);
        // Toggling off deactivates the pointer and resets the body's rotation to identity.
        Assert.Equal(Quaternion.identity, body.rotation);
    }

    [Fact]
    public void G45_DeveloperCommentaryToggleShowsTheCommentariesAndTheirParent()
    {
        var menu = MenuRun.StartToMainMenu();
        TA_PlayDeveloperCommentary commentary = null;
        EngineHost.Build(() =>
        {
            commentary = new GameObject("Commentary").AddComponent<TA_PlayDeveloperCommentary>();
            commentary.MyAnimator = new GameObject("Speaker").AddComponent<Animator>();
        });
        var parent = menu.DeveloperCommentaryParent;
        MenuRun.Click("Extras");
        Assert.False(commentary.gameObject.activeSelf);
        var toggle = MenuRun.Control<UnityEngine.UI.Toggle>("DeveloperCommentary");
        // Setting isOn fires the toggle's change event at once. That turns on the flag, the
        // commentary, its animator and the parent, and sets the commentary volume to 1.
        toggle.isOn = true;
        Assert.True(DeveloperCommentaryManager.DeveloperCommentaryEnabled);
        Assert.True(commentary.gameObject.activeSelf);
        Assert.True(commentary.MyAnimator.gameObject.activeSelf);
        Assert.True(parent.activeSelf);
        Assert.Equal(1f, menu.GameSaveManager.SettingsData.DeveloperCommentaryVolume);

        // Turning the toggle off hides the commentary and its parent again.
        toggle.isOn = false;
        Assert.False(commentary.gameObject.activeSelf);
        Assert.False(parent.activeSelf);
    }

    [Fact]
    public void G45_TouchControlsHideWhileThePauseMenuIsOpen()
    {
        GameObject stick = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            stick = new GameObject("Stick");
            var touch = new GameObject("Touch").AddComponent<TouchControlManager>();
            touch.ObjectsToToggleOnPauseMenu = new System.Collections.Generic.List<GameObject> { stick };
        });
        // Opening the pause menu hides the listed objects, and closing it shows them again.
        player.Common.MenuManager.ToggleMainMenu(true);
        Assert.False(stick.activeSelf);
        player.Common.MenuManager.ToggleMainMenu(false);
        Assert.True(stick.activeSelf);
    }
}
