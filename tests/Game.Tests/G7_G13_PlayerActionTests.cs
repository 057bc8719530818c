/*
 * Xunit tests that build a small scene through PlayerWorld.Build, press inputs and step engine
 * frames through EngineHost, then check the player's state and the objects around it. They cover
 * interacting with triggers, carrying and putting down portable objects, vaulting ledges, debug
 * no-clip flight, a camera nudge and the wake-up scene. BoxInView, Portable and VaultEdge build
 * objects at known offsets from a player placed at the origin, and the extra callback of Build
 * places them before the frames run. Several tests subscribe to static events or set static flags,
 * and their assertions count on those being in place before the first press.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class G7_G13_PlayerActionTests : GameTest
{
    // A box straight ahead of the player's eyes (the camera sits 1.6 m up when the player stands at the origin).
    static GameObject BoxInView(string name, float distance = 1f)
    {
        var go = new GameObject(name);
        // The box sits at eye height, so a negative distance puts it behind the player rather than
        // in front.
        go.transform.position = new Vector3(0f, 1.6f, distance);
        // The 0.5 m cube is centred on the eye line, so a straight look ray hits it.
        go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        return go;
    }

    [Fact]
    public void G7_InteractOnATriggerInViewRunsItsActions()
    {
        int interacts = 0;
        // The static event counts interacts from any trigger, so it shows whether a press reached
        // an interactable at all.
        Player_Behavior_TriggerInteract.OnTriggerInteract += () => interacts++;
        // TriggerScene.Counting gives an Index whose Value the assertions read as the number of
        // times that object's trigger was called.
        Index count = null, hovers = null, leaves = null;
        TriggerInteract button = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            var go = BoxInView("Button");
            button = go.AddComponent<TriggerInteract>();
            count = TriggerScene.Counting(go);
            var hover = new GameObject("Hover");
            button.TriggerToCallOnHoverEnter = hover.AddComponent<TriggerCall>();
            hovers = TriggerScene.Counting(hover);
            var leave = new GameObject("Leave");
            button.TriggerToCallOnHoverExit = leave.AddComponent<TriggerCall>();
            leaves = TriggerScene.Counting(leave);
            // This second button is 1 m behind the player, so it only comes into view after the
            // half turn below.
            BoxInView("ButtonBehind", -1f).AddComponent<TriggerInteract>();
        });
        // The button is in view from the start, so hover-enter has already been called once before
        // any press.
        Assert.Equal(1, hovers.Value);

        PlayerWorld.Press("Interact");
        Assert.Equal(1, count.Value);
        Assert.Equal(1, interacts);
        EngineHost.RunFrames(3);
        // Extra frames add no calls, so one press gives exactly one call.
        Assert.Equal(1, count.Value);

        // With CanTrigger false, the press neither calls the trigger nor raises the static event.
        button.CanTrigger = false;
        PlayerWorld.Press("Interact");
        Assert.Equal(1, count.Value);
        Assert.Equal(1, interacts);

        // turned straight to another button, the first is out of view
        button.CanTrigger = true;
        // A yaw of 180° faces the box at z = -1, so the press goes there and the first button's
        // count stays at 1.
        player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // One frame lets the look update before the press, and that is when the first button's
        // hover-exit is called.
        EngineHost.RunFrame();
        PlayerWorld.Press("Interact");
        Assert.Equal(1, count.Value);
        Assert.Equal(1, leaves.Value); // Issue 22 item 11: it stayed hovered
    }

    [Fact]
    public void G7_ATriggerBeyondReachOrOnAnIgnoredLayerIsNotInteracted()
    {
        Index far = null, ignored = null;
        PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            // Placed 2 m ahead, this box is past the interaction reach, while the 1 m boxes in the
            // other tests are within it.
            var a = BoxInView("Far", 2f);
            a.AddComponent<TriggerInteract>();
            far = TriggerScene.Counting(a);
            var b = BoxInView("OnTriggerLayer");
            // This box is on the trigger layer, which the look ray ignores, so the ray passes
            // through to the far box and neither is interacted.
            b.layer = LayerMask.NameToLayer(LayerManager.TRIGGER_LAYER);
            b.AddComponent<TriggerInteract>();
            ignored = TriggerScene.Counting(b);
        });

        PlayerWorld.Press("Interact");

        Assert.Equal(0, far.Value);
        Assert.Equal(0, ignored.Value);
    }

    internal static PortableObject Portable<T>(string name, Vector3 position) where T : PortableObject
    {
        // The dropped object returns to this parent; the carry test checks it with Assert.Same.
        var shelf = new GameObject("Interactables");
        var go = new GameObject(name);
        go.transform.SetParent(shelf.transform, false);
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(0.5f, 0.5f, 0.5f);
        go.AddComponent<Rigidbody>();
        var portable = go.AddComponent<T>();
        // The carry offset of 1 m is applied in the player's frame, and the carry test checks it
        // after a turn. The overlap child is 0.05 m smaller each way than the body collider.
        portable.Collider = box;
        portable.CarryAnchor = new GameObject("CarryAnchor").transform;
        portable.CarryAnchor.SetParent(go.transform, false);
        portable.CarryOffset = new Vector3(0f, 0f, 1f);
        portable.CollidersToIgnore = new HashSet<Collider>();
        var overlap = new GameObject("OverlapBox");
        overlap.transform.SetParent(go.transform, false);
        portable.OverlapCollider = overlap.AddComponent<BoxCollider>();
        ((BoxCollider)portable.OverlapCollider).size = new Vector3(0.45f, 0.45f, 0.45f);
        return portable;
    }

    [Fact]
    public void G8_PickUpCarryAndDropAPortableObject()
    {
        PortableObject portable = null;
        // The cube is at eye height 1 m ahead, inside reach, so the first press picks it up.
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ => portable = Portable<PortableObject>("Cube", new Vector3(0f, 1.6f, 1f)));
        var shelf = portable.transform.parent;
        var body = portable.GetComponent<Rigidbody>();

        PlayerWorld.Press("Interact");
        Assert.IsType<Player_State_CarryingObject>(player.CurrentState);
        Assert.True(portable.Carried);
        // While carried, the cube is parented to the player and is kinematic without gravity, so
        // physics does not pull it away.
        Assert.Same(player.transform, portable.transform.parent);
        Assert.True(body.isKinematic);
        Assert.False(body.useGravity);

        // carried: it stays in front of the player as the player turns
        player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        EngineHost.RunFrames(2);
        Assert.Equal(player.transform.position.x + 1f, portable.transform.position.x, 2);

        PlayerWorld.Press("Interact");
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.False(portable.Carried);
        // On release the cube goes back under its shelf and gets gravity again.
        Assert.Same(shelf, portable.transform.parent);
        Assert.False(body.isKinematic);
        Assert.True(body.useGravity);
        EngineHost.RunFrames(40);
        // It comes to rest with its centre half its 0.5 m height above the floor surface.
        Assert.Equal(0.25f, portable.transform.position.y, 3); // fallen onto the floor
    }

    [Fact]
    public void G8_TheOverlapSphereKeepsItsRadiusAndNoOverlapColliderIsNeeded()
    {
        PortableObject ball = null, crate = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            ball = Portable<PortableObject>("Ball", new Vector3(0f, 1.6f, 1f));
            var overlap = ball.OverlapCollider.gameObject;
            // DestroyImmediate removes the box at once, so only the 0.3 m sphere is on the overlap
            // child when the scene starts.
            Object.DestroyImmediate(ball.OverlapCollider);
            ball.OverlapCollider = overlap.AddComponent<SphereCollider>();
            ((SphereCollider)ball.OverlapCollider).radius = 0.3f;
            // The wall is scaled 0.3 m deep and centred at z = 1.4, so its near face is at 1.25,
            // 0.25 m from the ball's centre. That is inside the 0.3 m radius, so the drop is
            // refused and the ball stays carried.
            PlayerWorld.Floor(new Vector3(0f, 3f, 1.4f), 1f, "Wall").transform.localScale = new Vector3(2f, 4f, 0.3f);
            crate = Portable<PortableObject>("Crate", new Vector3(0f, 1.6f, -1f));
            // The crate rests on this stand behind the player, and its overlap collider is removed
            // and the field set to null.
            PlayerWorld.Floor(new Vector3(0f, 1.35f, -1f), 0.5f, "Stand");
            Object.DestroyImmediate(crate.OverlapCollider.gameObject);
            crate.OverlapCollider = null;
        });

        // Issue 24 item 28: the ball's 0.3 m overlap sphere, 0.25 m from the wall, was taken at half its radius: let go into the wall.
        PlayerWorld.Press("Interact");
        Assert.True(ball.Carried);
        EngineHost.RunFrames(2);
        PlayerWorld.Press("Interact");
        Assert.True(ball.Carried);
        Assert.IsType<Player_State_CarryingObject>(player.CurrentState);

        // Issue 24 item 32: carrying an object without an overlap collider threw each frame.
        ball.Detach();
        player.SetState(typeof(Player_State_Standard));
        // A yaw of 180° faces the crate at z = -1, and the ten frames let the view settle before
        // the press.
        player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        EngineHost.RunFrames(10);
        PlayerWorld.Press("Interact");
        Assert.True(crate.Carried);
        EngineHost.RunFrames(3);
        // EngineHost.Log gathers the engine's messages, so no entry starting with "Exception"
        // means carrying without an overlap collider ran cleanly.
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void G8_ALightOnLegsIsOnlyPutDownWhenAllItsLegsStand()
    {
        DeployableLightObject lamp = null;
        Transform upLeg = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            // Portable returns the base type, so the cast is needed to reach Legs.
            lamp = (DeployableLightObject)Portable<DeployableLightObject>("Lamp", new Vector3(0f, 1.6f, 1f));
            // There are two legs, at x = ±0.2, each anchored 0.25 m down at the bottom face of the
            // 0.5 m box.
            foreach (var side in new[] { -0.2f, 0.2f })
            {
                var anchor = new GameObject("LegAnchor").transform;
                anchor.SetParent(lamp.transform, false);
                anchor.localPosition = new Vector3(side, -0.25f, 0f);
                var cylinder = new GameObject("LegCylinder").transform;
                cylinder.SetParent(anchor, false);
                cylinder.localRotation = Quaternion.Euler(180f, 0f, 0f); // pointing down
                var foot = new GameObject("Foot").transform;
                foot.SetParent(cylinder, false);
                // Foot and Ankle are the same transform here, and each leg reaches at most 0.5 m.
                lamp.Legs.Add(new DeployableLightObject.LightLeg { LegAnchor = anchor, LegCylinder = cylinder, Foot = foot, Ankle = foot, MaxLength = 0.5f });
            }
            upLeg = lamp.Legs[0].LegCylinder;
        });
        PlayerWorld.Press("Interact");
        Assert.IsType<Player_State_CarryingObject>(player.CurrentState);

        upLeg.localRotation = Quaternion.identity; // the first leg finds no footing
        EngineHost.RunFrame();
        // With a leg ungrounded, the press does not put the lamp down and the player keeps
        // carrying it.
        PlayerWorld.Press("Interact");
        Assert.IsType<Player_State_CarryingObject>(player.CurrentState);
        Assert.False(lamp.AllLegsAreGrounded);

        upLeg.localRotation = Quaternion.Euler(180f, 0f, 0f);
        // One frame after the leg points down again it counts as grounded, so leg grounding is
        // checked again each frame.
        EngineHost.RunFrame();
        Assert.True(lamp.AllLegsAreGrounded);
        PlayerWorld.Press("Interact");
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.False(lamp.Carried);
    }

    // A ledge's edge facing the player (its forward points back at the player), its top 2 m up; the collider is a
    // little taller than the transform's scale, as a ledge's is.
    static GameObject VaultEdge(float facingYaw = 180f)
    {
        var edge = new GameObject("VaultEdge");
        edge.layer = LayerMask.NameToLayer("VaultEdge");
        // The collider's height of 1.05 times the scale puts its top at 1.5 + 0.525 = 2.025. Its
        // 0.5 m depth spans z from 0.75 to 1.25.
        edge.transform.position = new Vector3(0f, 1.5f, 1f);
        // At a yaw of 180° the edge's forward is -z, toward a player on the negative side.
        edge.transform.rotation = Quaternion.Euler(0f, facingYaw, 0f);
        edge.transform.localScale = new Vector3(4f, 1f, 0.5f);
        edge.AddComponent<BoxCollider>().size = new Vector3(1f, 1.05f, 1f);
        return edge;
    }

    [Fact]
    public void G11_HittingALedgeInTheAirVaultsAndEndsWithTheVaultAnimation()
    {
        int vaultsDone = 0;
        Player_Behavior_Vaulting.DoneVaulting += () => vaultsDone++;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, -2f));
        // Lifted to 1.6 m above the floor, the player is airborne after two frames, just short of
        // the edge's face at z = 0.75.
        player.transform.position = new Vector3(0f, 1.6f, 0.45f);
        EngineHost.RunFrames(2);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);

        // The edge is added only once the player is in the air, so the vault starts from an
        // airborne contact.
        EngineHost.Build(() => VaultEdge());
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Vaulting>(player.CurrentState);
        // The rigidbody stays kinematic while the vault moves the player, and it is released once
        // DoneVaulting fires.
        Assert.True(player.Common.PlayerRigidbody.isKinematic);

        // The loop runs at most five frames, stopping as soon as the vault reports done.
        for (int i = 0; i < 5 && vaultsDone == 0; i++) EngineHost.RunFrame();
        Assert.Equal(1, vaultsDone);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.False(player.Common.PlayerRigidbody.isKinematic);
        EngineHost.RunFrames(40); // the stand-in's animation lifts nothing: down along the ledge's face to the floor
        Assert.Equal(0.9f, player.transform.position.y, 3);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
    }

    [Fact]
    public void G11_NoVaultOverALedgeFacedSidewaysOrLeftInTheDark()
    {
        ShadowFinder.SHADOW_SINKING_DISABLED = true; // stands in the dark without sinking
        // The player is built with the scene unlit, so the only thing blocking the vault here is
        // the darkness.
        var player = PlayerWorld.Build(new Vector3(0f, 1f, -2f), lit: false);
        player.transform.position = new Vector3(0f, 1.6f, 0.45f);
        EngineHost.RunFrames(2);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);
        var edge = VaultEdge();
        EngineHost.RunFrames(2);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);

        // lit, but the edge turned sideways to the player
        UnityEngine.Object.DestroyImmediate(edge);
        // This lamp lights the scene, so the remaining case tests only the edge's facing.
        EngineHost.Build(() => PlayerWorld.Lamp(new Vector3(0f, 10f, 0f), 100f));
        player.transform.position = new Vector3(0f, 1.6f, 0.45f);
        EngineHost.RunFrame();
        // A yaw of 90° turns the edge's face toward -x, across the player's path rather than
        // toward them.
        VaultEdge(90f);
        EngineHost.RunFrames(2);
        Assert.IsType<Player_State_Airborne>(player.CurrentState);
    }

    [Fact]
    public void G12_NoClipFliesByInputInDebugModeOnly()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        // While DEBUG_MODE is off, the no-clip input is ignored and the player stays in Standard.
        PlayerWorld.Press("Enable_NoClip_Debug");
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Standard>(player.CurrentState);

        DebugChanger.DEBUG_MODE = true;
        PlayerWorld.Press("Enable_NoClip_Debug");
        Assert.IsType<Player_State_NoClip>(player.CurrentState);
        // In no-clip the collider becomes a trigger and the camera animator is disabled, and both
        // are restored when no-clip is turned off.
        Assert.True(player.Common.PlayerCollider.isTrigger);
        Assert.False(player.Common.CameraRootAnimator.enabled);

        var start = player.transform.position;
        PlayerWorld.Pad.SetAxis("MoveVertical", 1f);
        PlayerWorld.Pad.SetAxis("NoClip_MoveUp", 1f);
        EngineHost.RunFrames(10);
        PlayerWorld.Pad.SetAxis("MoveVertical", 0f);
        PlayerWorld.Pad.SetAxis("NoClip_MoveUp", 0f);
        var flown = player.transform.position - start;
        // Ten frames of 0.02 s give 0.2 s, and upward flight moves at the same speed as forward
        // flight.
        Assert.Equal(1f, flown.z, 2); // 5 m/s for 0.2 s
        Assert.Equal(1f, flown.y, 2);
        PlayerWorld.Pad.SetAxis("NoClip_MoveDown", 1f);
        EngineHost.RunFrames(10);
        PlayerWorld.Pad.SetAxis("NoClip_MoveDown", 0f);
        // Flying down for the same ten frames returns the player to the starting height.
        Assert.Equal(start.y, player.transform.position.y, 2);

        PlayerWorld.Press("Disable_NoClip_Debug");
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.False(player.Common.PlayerCollider.isTrigger);
        Assert.True(player.Common.CameraRootAnimator.enabled);
    }

    [Fact]
    public void G13_NudgeTurnsThePlayerToTheTargetThenCallsItsTrigger()
    {
        TA_NudgeCamera nudge = null;
        Index done = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            var target = new GameObject("LookHere");
            // The target lies along +x, so the turn ends at a yaw of 90°.
            target.transform.position = new Vector3(5f, 0.9f, 0f);
            var go = new GameObject("Nudge");
            nudge = go.AddComponent<TA_NudgeCamera>();
            nudge.LookTarget = target.transform;
            // The linear curve and a duration of 0.2 s make the turn even over ten frames.
            nudge.CameraRotationSpeedCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            nudge.RotationDuration = 0.2f;
            var onComplete = new GameObject("OnComplete");
            nudge.TriggerToCallOnComplete = onComplete.AddComponent<TriggerCall>();
            done = TriggerScene.Counting(onComplete);
        });

        nudge.Trigger();
        Assert.IsType<Player_State_CameraNudging>(player.CurrentState);
        // The nudge scales outside look input to 0.7 while it runs, and it goes back to 1 when the
        // nudge ends.
        Assert.Equal(0.7f, player.Common.ExternalLookMultiplier);
        EngineHost.RunFrames(5);
        // After five frames, about half the duration, the yaw lies somewhere between its start and
        // 90°.
        Assert.InRange(player.transform.eulerAngles.y, 20f, 80f);
        Assert.Equal(0, done.Value);

        // After fifteen frames in all, the turn is over, the trigger has been called once and the
        // state is back to Standard.
        EngineHost.RunFrames(10);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.Equal(90f, player.transform.eulerAngles.y, 1);
        Assert.Equal(1, done.Value);
        Assert.Equal(1f, player.Common.ExternalLookMultiplier);
    }

    [Fact]
    public void G13_TheWakeUpSceneHoldsThePlayerUntilItsAnimationEnds()
    {
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f));
        GameObject wakeUp = null;
        EngineHost.Build(() => wakeUp = new GameObject("WakeUp"));
        // The component is added after the build, and the next frame puts the player in Useless
        // with the collider off.
        wakeUp.AddComponent<WakeUpEventManager>();
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Useless>(player.CurrentState);
        Assert.False(player.Common.PlayerCollider.enabled);

        // Setting the state by hand does not stick, because the next frame puts the player back in
        // Useless.
        player.SetState(typeof(Player_State_Standard));
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Useless>(player.CurrentState);

        player.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_ELEVATOR_CRASH, true);
        // Deactivating the object ends the scene at once, with no frame run: the player is
        // released and the animator bool is cleared.
        wakeUp.SetActive(false);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        Assert.True(player.Common.PlayerCollider.enabled);
        Assert.False(player.Common.CameraRootAnimator.GetBool(AnimationStateNames.WAKE_UP_ELEVATOR_CRASH));
    }
}
