/*
 * Tests for the player rig. They cover state switching, walking, falling, jumping, looking, camera
 * shake, moving platforms and the reset of player settings. PlayerWorld builds each scene inside
 * EngineHost.Build: a floor, an optional overhead lamp, the rig and any extra objects. It then
 * runs six frames so the rig has settled before a test reads it. Input goes through the Rewired
 * player 0 and the engine's Input, and the tests step time with EngineHost.RunFrame(s). From the
 * falling test, ten frames are 0.2 s, so one frame is 0.02 s. Handlers are added to static events
 * such as Player_Manager.OnLateStart before Build, so they see the rig's own start-up.
 */
using System;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

// The player's rig from the host's builder (GameScenes.BuildPlayerRig) on a floor, lit from above unless asked
// otherwise (a dark floor makes the player sink at once). Used by the player tests.
static class PlayerWorld
{
    /// <summary>
    /// The simulated pad that every test drives. SetButton and SetAxis on it stand in for real
    /// input to the rig.
    /// </summary>
    public static Player Pad => ReInput.players.GetPlayer(0);

    /// <summary>
    /// Builds the world and returns the rig's manager. The extra callback runs in the same build
    /// pass as the rig, so objects it adds already exist when the rig first updates. The player is
    /// at least six frames old on return.
    /// </summary>
    public static Player_Manager Build(Vector3 position, bool lit = true, Action<GameObject> extra = null)
    {
        // Points the game's scene setup at a temporary folder. The folder name ends in the process
        // id, so parallel test processes get separate folders.
        GameScenes.Setup(Path.Combine(Path.GetTempPath(), "player-tests-" + Environment.ProcessId)); // a folder per run
        Player_Manager player = null;
        EngineHost.Build(() =>
        {
            Floor(Vector3.zero, 200f);
            if (lit) Lamp(new Vector3(0f, 10f, 0f), 100f);
            player = GameScenes.BuildPlayerRig(position).GetComponent<Player_Manager>();
            extra?.Invoke(player.gameObject);
        });
        // Six frames at 0.02 s each come to 0.12 s, just past the 0.1 s hold.
        EngineHost.RunFrames(6); // the menu holds the look back for its first 0.1 s
        return player;
    }

    /// <summary>
    /// Makes a static box whose upper face lies at the given point. The centre sits half a unit
    /// lower, and the box is one unit thick and size wide in x and z. Floor(Vector3.zero, 200f)
    /// therefore spans y from -1 to 0.
    /// </summary>
    public static GameObject Floor(Vector3 top, float size, string name = "Floor")
    {
        var go = new GameObject(name);
        go.transform.position = top + Vector3.down * 0.5f;
        go.AddComponent<BoxCollider>().size = new Vector3(size, 1f, size);
        return go;
    }

    /// <summary>
    /// A light with a LightCollider beside it. The player tests rely on this pair to decide whether
    /// the spot under the player is lit.
    /// </summary>
    public static void Lamp(Vector3 position, float range)
    {
        var go = new GameObject("Lamp");
        go.transform.position = position;
        go.AddComponent<Light>().range = range;
        go.AddComponent<LightCollider>();
    }

    // Presses a button for one frame.
    public static void Press(string action)
    {
        // The button is released only after the frame has run, so exactly one frame sees it held.
        Pad.SetButton(action, true);
        EngineHost.RunFrame();
        Pad.SetButton(action, false);
    }

    // Presses a key for one frame.
    public static void Tap(KeyCode key)
    {
        // Same one-frame pattern as Press, but for the engine's keyboard Input rather than the
        // pad.
        Input.SetKey(key, true);
        EngineHost.RunFrame();
        Input.SetKey(key, false);
    }
}

/// <summary>
/// Player tests built on PlayerWorld. Each numbered prefix groups the behaviour being checked.
/// </summary>
public class G2_G6_PlayerTests : GameTest
{
    [Fact]
    public void G2_RigStartsInStandardWithTheOtherStatesOffAndSwitchesStates()
    {
        int lateStarts = 0;
        // Subscribed before Build, so the count covers the rig's own start.
        Player_Manager.OnLateStart += () => lateStarts++;
        var player = PlayerWorld.Build(new Vector3(0f, 2f, 0f));

        Assert.IsType<Player_State_Standard>(player.CurrentState);
        // Every state component except the current one must be disabled.
        Assert.All(player.GetComponents<Player_State_Base>().Where(s => s != player.CurrentState), s => Assert.False(s.enabled));
        Assert.Contains(player.ActiveStateElements, e => e is Player_Behavior_StandardMove);
        Assert.Contains(player.ActiveStateElements, e => e is Player_Transition_GroundToAir);
        Assert.Equal(1, lateStarts);
        Assert.True(player.Common.IsGrounded);
        // The floor's top is at y 0, so the rig rests 0.9 above the surface it stands on. The
        // platform test sees the same offset.
        Assert.Equal(0.9f, player.transform.position.y, 3); // snapped onto the floor

        // StopAndLook swaps the element list for one with Player_Behavior_Forceless and makes the
        // rigidbody kinematic. The asserts that follow check both.
        player.SetState(typeof(Player_State_StopAndLook));
        EngineHost.RunFrame();
        Assert.IsType<Player_State_StopAndLook>(player.CurrentState);
        Assert.False(player.GetComponent<Player_State_Standard>().enabled);
        Assert.DoesNotContain(player.ActiveStateElements, e => e is Player_Behavior_StandardMove);
        Assert.Contains(player.ActiveStateElements, e => e is Player_Behavior_Forceless);
        Assert.True(player.Common.PlayerRigidbody.isKinematic);

        // Switching back to the previous state takes effect at once, with no frame run, and
        // restores a non-kinematic body.
        player.SetStateToPrevious();
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.False(player.Common.PlayerRigidbody.isKinematic);
    }

    [Fact]
    public void G2_AStateTheRigLacksIsLoggedAndIgnored()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));

        // Player_State_Example is not on the rig, so the call must log the missing state and keep
        // Standard.
        player.SetState(typeof(Player_State_Example));
        // A behaviour type is not a state, and the test expects it to leave the state unchanged
        // too.
        player.SetState(typeof(Player_Behavior_StandardMove));

        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.Contains(EngineHost.Log, l => l.Contains("MISSING state on Player: Player_State_Example"));
    }

    [Fact]
    public void G2_AStateWithAnOverriddenProfileHandsItToTheElements()
    {
        // Only the horizontal mouse sensitivity is set, so a yaw of 10 becomes 10 × 0.5 = 5
        // degrees after one frame.
        var slow = new Player_Settings_Look { MouseXSensitivity = 0.5f };
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: rig =>
        {
            var state = rig.GetComponent<Player_State_StopAndLook>();
            state.OverrideLookSettings = true;
            // The override is set in the build callback, before the rig first runs, so the
            // StopAndLook state holds it from the start.
            state.OverriddenLookSettings = ScriptableObject.CreateInstance<FullInspector.SharedInstance<Player_Settings_Look>>();
            state.OverriddenLookSettings.Instance = slow;
        });
        var standardLook = player.Common.PlayerLookSettings;
        Assert.NotSame(slow, standardLook);

        player.SetState(typeof(Player_State_StopAndLook));
        Assert.Same(slow, player.Common.PlayerLookSettings);
        PlayerWorld.Pad.SetAxis("LookHorizontal", 10f);
        EngineHost.RunFrame();
        Assert.Equal(5f, player.transform.eulerAngles.y, 2);

        // Going back to Standard must restore the rig's original settings object, not a copy.
        player.SetState(typeof(Player_State_Standard));
        Assert.Same(standardLook, player.Common.PlayerLookSettings);
    }

    [Fact]
    public void G3_MoveInputWalksForward()
    {
        // The wall is a unit box scaled to 4 × 2 × 1 with its centre at z 3.5, so it spans z 3 to
        // 4 and y 0 to 2 in front of the player.
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ => PlayerWorld.Floor(new Vector3(0f, 1.5f, 3.5f), 1f, "Wall").transform.localScale = new Vector3(4f, 2f, 1f));
        var body = player.Common.PlayerRigidbody;

        PlayerWorld.Pad.SetAxis("MoveVertical", 1f);
        EngineHost.RunFrames(8);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        // After 8 frames (0.16 s) of full forward input, the body is expected at 6 to 8 units per
        // second and 0.5 to 1.5 units along z.
        Assert.InRange(body.velocity.z, 6f, 8f);
        Assert.InRange(player.transform.position.z, 0.5f, 1.5f);
        Assert.Equal(0f, player.transform.position.x, 3);
        // on along the floor until the wall's face at z 3 stops the body
        EngineHost.RunFrames(40);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.Equal(0.9f, player.transform.position.y, 3);
        // The body stops 0.3 short of the wall face at z 3 and stays at floor height.
        Assert.Equal(2.7f, player.transform.position.z, 3);
    }

    [Fact]
    public void G3_WithoutFloorThePlayerFallsAndAStillPlayerIsPutToSleep()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        var body = player.Common.PlayerRigidbody;

        // a slow drift without input stops; a faster one is only slowed by the drag
        body.velocity = new Vector3(0.5f, 0f, 0f);
        // Without input, a speed of 0.5 has to reach near zero within two frames.
        EngineHost.RunFrames(2);
        Assert.True(body.velocity.magnitude < 0.001f);
        // A speed of 2 keeps between 1 and 1.9 after one frame, so it is slowed rather than
        // stopped.
        body.velocity = new Vector3(2f, 0f, 0f);
        EngineHost.RunFrame();
        Assert.InRange(body.velocity.x, 1f, 1.9f);

        // Lifting the player to y 50 takes it far off the floor, and two frames later it must be
        // Airborne.
        player.transform.position = new Vector3(0f, 50f, 0f);
        EngineHost.RunFrames(2);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);
        float before = body.velocity.y;
        EngineHost.RunFrames(10);
        // Ten frames are 0.2 s, so falling freely under 9.81 adds 9.81 × 0.2 = 1.962 downward
        // speed, checked to two decimals.
        Assert.Equal(before - 9.81f * 0.2f, body.velocity.y, 2);
        Assert.True(player.transform.position.y < 49.8f);
    }

    [Fact]
    public void G4_JumpGoesAirborneAndLandsBackInStandard()
    {
        int jumps = 0;
        float impact = -1f;
        Player_Behavior_StandardJump.OnPlayerJump += () => jumps++;
        Player_Transition_AirToGround.OnPlayerLand += i => impact = i;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));

        // The jump event fires during the frame in which the button is held.
        PlayerWorld.Press("Jump");
        Assert.Equal(1, jumps);
        EngineHost.RunFrame();
        // The square root of 2 × 9.81 is about 4.43 upward. That is the take-off speed for a
        // one-unit rise under gravity 9.81.
        Assert.Equal(Mathf.Sqrt(2f * 9.81f), player.Common.PlayerRigidbody.velocity.y, 1);
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Airborne>(player.CurrentState);
        Assert.DoesNotContain(player.ActiveStateElements, e => e is Player_Behavior_StandardJump);

        // Runs up to 100 frames and stops at the first landing. OnPlayerLand sets impact, which
        // starts at -1.
        for (int i = 0; i < 100 && impact < 0f; i++) EngineHost.RunFrame();
        Assert.True(impact > 3f);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.Equal(1, jumps);
        EngineHost.RunFrames(30);
        Assert.Equal(0.9f, player.transform.position.y, 3); // stays on the floor

        // Issue 24 item 31: just off the ground, a second quick press jumped again in mid-air.
        player.transform.position = new Vector3(0f, 50f, 0f);
        // Two frames after leaving the ground, the first press still jumps. The second press
        // follows one frame later in mid-air, and it must not raise the count past 2.
        EngineHost.RunFrames(2);
        PlayerWorld.Press("Jump");
        EngineHost.RunFrame();
        PlayerWorld.Press("Jump");
        Assert.Equal(2, jumps);
    }

    [Fact]
    public void G4_NoJumpFromADarkSpotOrLongAfterLeavingTheGroundButWithSinkingOffTheDarkDoesNotStopIt()
    {
        int jumps = 0;
        Player_Behavior_StandardJump.OnPlayerJump += () => jumps++;
        // a small block under the light shades the spot under the player's centre only: no sinking, no jump
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            // The tiny block sits halfway between the lamp at y 10 and the player. It shades only
            // the point straight below it.
            var block = new GameObject("Block");
            block.transform.position = new Vector3(0f, 5f, 0f);
            block.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
        });
        // The test expects no jump, yet the player keeps its Standard state, because the shade is
        // too small to make it sink.
        PlayerWorld.Press("Jump");
        EngineHost.RunFrames(15);
        Assert.Equal(0, jumps);
        Assert.IsType<Player_State_Standard>(player.CurrentState);

        // The flag is static, so it stays set for the rest of the test. The reset test shows that
        // ResetAllPlayerSettings(true, true) clears it.
        ShadowFinder.SHADOW_SINKING_DISABLED = true;
        PlayerWorld.Press("Jump");
        Assert.Equal(1, jumps);

        // After 30 frames (0.6 s) of falling, the player is long past the short window in which a
        // press still jumps.
        player.transform.position = new Vector3(0f, 50f, 0f);
        EngineHost.RunFrames(30);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);
        PlayerWorld.Press("Jump");
        EngineHost.RunFrames(15);
        Assert.Equal(1, jumps);
    }

    [Fact]
    public void G5_LookTurnsTheBodyAndPitchesTheCameraWithinItsClamp()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        // The yaw per frame is the axis value times this product.
        float sensitivity = player.Common.PlayerLookSettings.MouseXSensitivity * player.Common.PlayerLookSettings.LookSensitivity;
        var camera = player.Common.PlayerCameraTransform;
        var body = player.Common.PlayerRigidbody;

        // Issue 22 item 10: the velocity did not turn with the body.
        body.velocity = new Vector3(0f, 0f, 4f);
        PlayerWorld.Pad.SetAxis("LookHorizontal", 10f);
        EngineHost.RunFrames(5);
        // Five frames at an axis of 10 give 50 × sensitivity degrees of body yaw. The velocity
        // heading, atan2(x, z), must turn by the same angle while the camera's own yaw stays 0.
        Assert.Equal(50f * sensitivity, player.transform.eulerAngles.y, 2);
        Assert.Equal(50f * sensitivity, Mathf.Atan2(body.velocity.x, body.velocity.z) * Mathf.Rad2Deg, 1);
        Assert.Equal(0f, camera.localEulerAngles.y, 2);

        PlayerWorld.Pad.SetAxis("LookHorizontal", 0f);
        PlayerWorld.Pad.SetAxis("LookVertical", 100f);
        EngineHost.RunFrames(6);
        // An axis of 100 for six frames is meant to pass the clamp. Looking up must stop at -90
        // degrees.
        Assert.Equal(-90f, Mathf.DeltaAngle(0f, camera.localEulerAngles.x), 1);
        PlayerWorld.Pad.SetAxis("LookVertical", -100f);
        EngineHost.RunFrames(12);
        // Twelve frames the other way cross the whole range and stop at +90.
        Assert.Equal(90f, Mathf.DeltaAngle(0f, camera.localEulerAngles.x), 1);
    }

    /// <summary>
    /// Select is lazy, so four frames run only while Distinct and Count enumerate it. The result is
    /// true if the camera's local rotation changed in that time.
    /// </summary>
    static bool Jolting(Transform camera) =>
        Enumerable.Range(0, 4).Select(_ => { EngineHost.RunFrame(); return camera.localRotation; }).Distinct().Count() > 1;

    /// <summary>
    /// Waits two frames for motion to die down. It then requires under 0.01 degrees of change over
    /// three more frames.
    /// </summary>
    static bool Still(Transform camera)
    {
        EngineHost.RunFrames(2);
        var still = camera.localRotation;
        EngineHost.RunFrames(3);
        return Quaternion.Angle(still, camera.localRotation) < 0.01f;
    }

    [Fact]
    public void G5_ShakesFromCodeAnEmitterAndTheDebugKeysJoltTheCameraUntilTheyEnd()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        var camera = player.Common.PlayerCameraTransform;
        // ShakeCamera works on this instance directly: the test reads Duration and ShakeAmount
        // back from it after each frame.
        var shake = new CameraShakeSettings { ShakeAmount = 4f, Duration = 0.1f };

        CameraShakeSettings.ShakeCamera(shake);
        EngineHost.RunFrame();
        Assert.True(Quaternion.Angle(Quaternion.identity, camera.localRotation) > 0.01f);
        // After one frame, both values must already have dropped below their starting 4 and 0.1.
        // After six more frames, seven in all or 0.14 s, the duration must be used up.
        Assert.True(shake.Duration < 0.1f && shake.ShakeAmount < 4f);
        EngineHost.RunFrames(6);
        Assert.True(shake.Duration <= 0f);

        // an emitter shakes while the player is within its radius
        GameObject emitter = null;
        EngineHost.Build(() =>
        {
            emitter = new GameObject("Rumble");
            // The emitter is 3 units in front of the player, inside its fade radius of 5.
            emitter.transform.position = new Vector3(0f, 1f, 3f);
            var e = emitter.AddComponent<CameraShakeEmitter>();
            e.ShakeAmount = 3f;
            e.FadeRadius = 5f;
        });
        Assert.True(Jolting(camera));
        // The call stops the shake and the emitter object is deactivated. Both steps come before
        // the camera is expected to be still and to have no yaw.
        CameraShakeSettings.StopCameraShake(null);
        emitter.SetActive(false);
        Assert.True(Still(camera));
        Assert.Equal(0f, camera.localEulerAngles.y, 2);

        // the debug shaker's keys
        EngineHost.Build(() =>
        {
            var go = new GameObject("DebugShaker");
            go.AddComponent<TA_CameraShake>();
            go.AddComponent<TriggerCall>();
            go.AddComponent<DebugCameraShaker>();
        });
        // One frame lets the debug shaker's components start before its keys are tapped.
        EngineHost.RunFrame();
        PlayerWorld.Tap(KeyCode.PageUp);
        Assert.True(Jolting(camera));
        PlayerWorld.Tap(KeyCode.PageDown);
        Assert.True(Still(camera));
    }

    [Fact]
    public void G6_PlayerRidesAMovingPlatformAndIsLetGoWhenLeavingIt()
    {
        GameObject platform = null;
        var player = PlayerWorld.Build(new Vector3(0f, 3f, 0f), extra: _ =>
        {
            // The platform's top is at y 1, so a player dropped from y 3 lands at 1 + 0.9 = 1.9
            // and is parented to it.
            platform = PlayerWorld.Floor(new Vector3(0f, 1f, 0f), 4f, "Platform");
            platform.AddComponent<MovingObject>();
        });
        Assert.Equal(1.9f, player.transform.position.y, 2);
        Assert.True(player.Common.IsGrounded);
        Assert.Same(platform.transform, player.transform.parent);
        Assert.True(player.Common.IsGroundedOnMovingPlatform);

        for (int i = 0; i < 5; i++)
        {
            // Five steps of 0.1 move the platform by 0.5. As a child, the player must follow to x
            // 0.5.
            platform.transform.position += new Vector3(0.1f, 0f, 0f);
            EngineHost.RunFrame();
        }
        Assert.Equal(0.5f, player.transform.position.x, 3);
        Assert.True(player.Common.MovingObjectPlayerIsGroundedTo.IsCurrentlyMovingOrRotating);

        // Once the collider is off, one frame must unparent the player and clear its
        // moving-platform link. It then falls to the floor below.
        platform.GetComponent<BoxCollider>().enabled = false;
        EngineHost.RunFrame();
        Assert.Null(player.transform.parent);
        Assert.False(player.Common.IsGrounded);
        Assert.Null(player.Common.MovingObjectPlayerIsGroundedTo);
        EngineHost.RunFrames(40);
        Assert.Equal(0.9f, player.transform.position.y, 3); // down on the floor
        Assert.True(player.Common.IsGrounded);
    }

    [Fact]
    public void G6_AFloorOnALayerThatIsNotWalkableDoesNotHoldThePlayer()
    {
        GameObject platform = null;
        var player = PlayerWorld.Build(new Vector3(0f, 3f, 0f), extra: _ =>
        {
            // This floor is on the trigger layer. The test expects the player to find no footing
            // on it and stay airborne.
            PlayerWorld.Floor(new Vector3(0f, 1f, 0f), 4f, "Ledge").layer = LayerMask.NameToLayer(LayerManager.TRIGGER_LAYER);
            platform = PlayerWorld.Floor(new Vector3(10f, 1f, 0f), 4f, "Platform");
            platform.AddComponent<MovingObject>();
        });

        Assert.False(player.Common.IsGrounded);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);

        // Issue 22 item 12: from a moving platform onto such a floor, the player stayed on the platform.
        player.transform.position = new Vector3(10f, 1.9f, 0f);
        // The player is placed on the moving platform at x 10 and is parented to it within two
        // frames.
        EngineHost.RunFrames(2);
        Assert.Same(platform.transform, player.transform.parent);
        // After one frame on the trigger-layer ledge, the player must be unparented and no longer
        // count as on a moving platform.
        player.transform.position = new Vector3(0f, 1.9f, 0f);
        EngineHost.RunFrame();
        Assert.Null(player.transform.parent);
        Assert.False(player.Common.IsGroundedOnMovingPlatform);
    }

    [Fact]
    public void G6_ResetAllPlayerSettingsPutsThePlayerBackToDefaults()
    {
        int deaths = 0, reloads = 0;
        Player_Common.OnResettingPlayerSettingsOnLevelDeath += () => deaths++;
        Player_Common.OnResettingPlayerSettingsByReloadingScene += () => reloads++;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        var common = player.Common;
        // The Useless state turns the player's collider off, and the reset must turn it back on.
        player.SetState(typeof(Player_State_Useless));
        Assert.False(common.PlayerCollider.enabled);
        common.ExternalSpeedMultiplier = 0.2f;
        common.ExternalLookMultiplier = 0.3f;
        common.ExternalGravityMultiplier = 3f;
        common.LevelSpecificMovementMultiplier = 0.5f;
        ShadowFinder.SHADOW_SINKING_DISABLED = true;

        // Called without arguments, it resets the state, body and external multipliers. It keeps
        // the level multiplier and the shadow flag, and it fires only the level-death event.
        common.ResetAllPlayerSettings();
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.True(common.PlayerCollider.enabled);
        Assert.False(common.PlayerRigidbody.isKinematic);
        Assert.Equal((1f, 1f, 1f), (common.ExternalSpeedMultiplier, common.ExternalLookMultiplier, common.ExternalGravityMultiplier));
        Assert.Equal(0.5f, common.LevelSpecificMovementMultiplier);
        Assert.True(ShadowFinder.SHADOW_SINKING_DISABLED);
        Assert.Equal((1, 0), (deaths, reloads));

        // With both flags set, it also resets the level multiplier, clears the shadow flag and
        // sets the camera animator's reset parameter. It fires the reload event but not the death
        // event again.
        common.ResetAllPlayerSettings(true, true);
        Assert.Equal(1f, common.LevelSpecificMovementMultiplier);
        Assert.False(ShadowFinder.SHADOW_SINKING_DISABLED);
        Assert.True(common.CameraRootAnimator.GetBool(AnimationStateNames.RESET_TO_DEFAULT_POV_ANIMATION));
        Assert.Equal((1, 1), (deaths, reloads));
    }
}
