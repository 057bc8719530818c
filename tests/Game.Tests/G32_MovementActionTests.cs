/*
 * Tests for movement, rotation, physics, path and animation actions. Each test builds transforms
 * with At, wires actions through TriggerScene.Call, fires them and advances frames. Results are
 * checked with Near, which allows a small distance error. Several actions do their work through
 * helper components (IA_TranslateObj2Obj, IA_RotateOverTime, IA_RotateToTransform) on the moved
 * object, and the tests expect these helpers to be removed when the movement ends. Unless
 * FrameDelta is changed, the expected values assume 0.02 s frames: for example, 10 frames at 90°/s
 * give 18°.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class G32_MovementActionTests : GameTest
{
    static TriggerCall Trigger(string name, System.Action<GameObject> actions) => TriggerScene.Call(name, actions);

    // A trigger that counts how often it ran, for completion callbacks.
    static TriggerCall Done(out Index count)
    {
        var index = new GameObject("DoneCount").AddComponent<Index>();
        count = index;
        return Trigger("Done", go => TriggerScene.AddOne(go, index));
    }

    /// <summary>
    /// Yaw is a rotation about the Y axis, in degrees.
    /// </summary>
    static Transform At(string name, Vector3 position, float yaw = 0)
    {
        var t = new GameObject(name).transform;
        t.position = position;
        t.rotation = Quaternion.Euler(0, yaw, 0);
        return t;
    }

    /// <summary>
    /// Compares the Euclidean distance with the tolerance (default 0.001) and shows both vectors
    /// when the check fails.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");
    }

    [Fact]
    public void G32_TranslateObj2ObjReachesTheTargetOverItsDurationAndFiresCompletion()
    {
        var crate = At("Crate", Vector3.zero);
        var goal = At("Goal", new Vector3(4, 0, 0));
        var done = Done(out Index count);
        var trigger = Trigger("Move", go =>
        {
            var move = go.AddComponent<TA_TranslateObj2Obj>();
            move.TransformsToTranslate.Add(crate);
            move.TransformToTranslateTo = goal;
            // At 0.02 s frames, 10 frames are 0.2 s, half of 0.4 s, so the crate should be near x
            // = 2 of 4.
            move.Duration = 0.4f;
            move.TriggerOnCompletion = true;
            move.TriggerToTrigger = done;
        });
        EngineHost.RunFrame();

        trigger.Trigger();
        EngineHost.RunFrames(10);
        Near(new Vector3(2, 0, 0), crate.position, 0.05f);
        Assert.Equal(0, count.Value);
        // Fifteen more frames bring the total to 0.5 s, past the 0.4 s duration. The crate is on
        // the goal, completion fired once, and the helper is gone.
        EngineHost.RunFrames(15);

        Near(goal.position, crate.position);
        Assert.Equal(1, count.Value);
        Assert.Null(crate.GetComponent<IA_TranslateObj2Obj>());
    }

    // Issues 22, 24, 25 items 5, 24 and 64: the last step went past the target (to no number at all when no time was left),
    // a fixed speed kept the step of the frame it started in, and a destroyed entry stopped the rest of the list.
    [Fact]
    public void G32_TranslationsEndOnTheTargetWhateverTheFrameTime()
    {
        var crate = At("Crate", Vector3.zero);
        var barrel = At("Barrel", Vector3.zero);
        var ball = At("Ball", Vector3.zero);
        var gone = At("Gone", Vector3.zero);
        var goal = At("Goal", new Vector3(4, 0, 0));
        var trigger = Trigger("Move", go =>
        {
            // Two actions with different durations. Each list starts with gone, which is destroyed
            // before the first frame, so each box after it must still arrive.
            foreach (var (box, duration) in new[] { (crate, 0.45f), (barrel, 0.5f) })
            {
                var move = go.AddComponent<TA_TranslateObj2Obj>();
                move.TransformsToTranslate.AddRange(new[] { gone, box });
                move.TransformToTranslateTo = goal;
                move.Duration = duration;
            }
        });
        Object.Destroy(gone.gameObject);
        EngineHost.RunFrame();
        ball.gameObject.AddComponent<IA_TranslateObj2Obj>().SetDestinationAndDuration(goal, 0.5f, true);

        trigger.Trigger();
        // With 0.125 s frames, 0.45 s is 3.6 frames, so a final step would overshoot the time
        // left. 0.5 s ends exactly on frame four. Six frames (0.75 s) cover both, and all three
        // objects must sit on the goal.
        EngineHost.FrameDelta = 0.125f;
        EngineHost.RunFrames(6);

        Near(goal.position, crate.position);
        Near(goal.position, barrel.position);
        Near(goal.position, ball.position);
    }

    [Fact]
    public void G32_TranslateBySpeedIsStoppedByATranslationWithoutDestination()
    {
        var crate = At("Crate", Vector3.zero);
        var goal = At("Goal", new Vector3(0, 0, 10));
        var move = Trigger("Move", go =>
        {
            var action = go.AddComponent<TA_TranslateObj2Obj>();
            action.TransformsToTranslate.Add(crate);
            action.TransformToTranslateTo = goal;
            action.MovementSetting = TA_TranslateObj2Obj.MovementType.Speed;
            // At 5 units/s, 20 frames (0.4 s) move the crate to z = 2 of 10.
            action.Speed = 5;
        });
        // This action has no TransformToTranslateTo. The test expects it to stop the crate's
        // running translation and remove its helper.
        var stop = Trigger("Stop", go => go.AddComponent<TA_TranslateObj2Obj>().TransformsToTranslate.Add(crate));

        move.Trigger();
        EngineHost.RunFrames(20);
        Near(new Vector3(0, 0, 2), crate.position);
        stop.Trigger();
        EngineHost.RunFrame();
        // The position is read one frame after the stop, and 20 more frames must leave it
        // unchanged.
        var stoppedAt = crate.position;
        EngineHost.RunFrames(20);

        Assert.Equal(stoppedAt, crate.position);
        Assert.Null(crate.GetComponent<IA_TranslateObj2Obj>());
    }

    [Fact]
    public void G32_TranslationWithACurveCanContinuePastTheDestination()
    {
        var ball = At("Ball", Vector3.zero);
        var goal = At("Goal", new Vector3(1, 0, 0));
        EngineHost.RunFrame();
        var translator = ball.gameObject.AddComponent<IA_TranslateObj2Obj>();

        // With the last argument true, the test expects the motion to go on past the goal. Thirty
        // frames (0.6 s) of a 0.25 s trip to x = 1 end beyond x = 1.5, and the helper stays
        // attached.
        translator.SetDestinationAndDuration(goal, 0.25f, AnimationCurve.Linear(0, 0, 1, 1), true);
        EngineHost.RunFrames(30);

        Assert.True(ball.position.x > 1.5f, "stopped at " + ball.position);
        Assert.NotNull(ball.GetComponent<IA_TranslateObj2Obj>());
    }

    [Fact]
    public void G32_RotateOverTimeTurnsByDegreesForDurationOrToTheTargetAroundAPivot()
    {
        var fan = At("Fan", Vector3.zero);
        var door = At("Door", new Vector3(2, 0, 0));
        var hinge = At("Hinge", Vector3.zero);
        var trigger = Trigger("Rotate", go =>
        {
            var spin = go.AddComponent<TA_RotateOverTime>();
            spin.TransformsToRotate.Add(fan);
            spin.State = TA_RotateOverTime.RotationType.RotateForDuration;
            spin.DegreesSpeed = 90;
            spin.Duration = 0.5f;
            // UseDurationAsDelay makes the next action, the door swing, wait for the fan's 0.5 s.
            spin.UseDurationAsDelay = true;
            var swing = go.AddComponent<TA_RotateOverTime>();
            swing.TransformsToRotate.Add(door);
            swing.State = TA_RotateOverTime.RotationType.TimeUntilRotationReached;
            swing.DegreesSpeed = 90;
            swing.Duration = 0.2f;
            swing.UsePivotTransform = true;
            swing.PivotTransform = hinge;
            // The door at (2, 0, 0) turns around the hinge at the origin instead of around its own
            // centre.
            swing.RotateAroundPivotTransform = true;
        });
        EngineHost.RunFrame();

        trigger.Trigger();
        // After 0.4 s the swing has not started: the door has no helper and its rotation is
        // unchanged.
        EngineHost.RunFrames(20);
        Assert.Null(door.GetComponent<IA_RotateOverTime>());
        Assert.Equal(Quaternion.identity, door.rotation);
        EngineHost.RunFrames(20);

        // 90°/s for 0.5 s gives 45°. A 90° yaw about the hinge takes (2, 0, 0) to (0, 0, -2).
        Assert.Equal(45, fan.eulerAngles.y, 1);
        Assert.Null(fan.GetComponent<IA_RotateOverTime>());
        Near(new Vector3(0, 0, -2), door.position);
        Assert.Equal(90, door.eulerAngles.y, 1);
    }

    // Issue 22 item 18: ToggleRotation threw before the first trigger, and after it held only the last transform.
    [Fact]
    public void G32_ToggleRotationHoldsEveryTransformItRotates()
    {
        var fan = At("Fan", Vector3.zero);
        var wheel = At("Wheel", Vector3.zero);
        var spin = Action<TA_RotateOverTime>(a =>
        {
            a.TransformsToRotate.AddRange(new[] { fan, wheel });
            a.State = TA_RotateOverTime.RotationType.SpinForever;
            a.DegreesSpeed = 90;
        });
        // Called before any trigger has run, this must not throw.
        spin.ToggleRotation(false);

        spin.Trigger();
        EngineHost.RunFrames(5);
        // The second call stops both transforms after 5 frames (0.1 s × 90°/s = 9°). The next 5
        // frames must not add to that.
        spin.ToggleRotation(false);
        EngineHost.RunFrames(5);

        Assert.Equal(9, fan.eulerAngles.y, 1);
        Assert.Equal(9, wheel.eulerAngles.y, 1);
    }

    [Fact]
    public void G32_RotateToTransformReachesTheTargetAndFiresCompletion()
    {
        var valve = At("Valve", Vector3.zero);
        var open = At("Open", Vector3.zero, 45);
        var done = Done(out Index count);
        var trigger = Trigger("Turn", go =>
        {
            var turn = go.AddComponent<TA_RotateToTransform>();
            turn.TransformToRotate = valve;
            turn.TransformToRotateTo = open;
            turn.DegreesPerSecond = 90;
            turn.TriggerOnCompletion = true;
            turn.TriggerToTrigger = done;
        });
        EngineHost.RunFrame();

        trigger.Trigger();
        EngineHost.RunFrames(10);
        // Ten frames (0.2 s) at 90°/s give 18° of the 45° target. The 20 frames after that (0.6 s
        // in all) pass the 0.5 s the turn needs.
        Assert.Equal(18, valve.eulerAngles.y, 1);
        Assert.Equal(0, count.Value);
        EngineHost.RunFrames(20);

        Assert.True(Quaternion.Angle(open.rotation, valve.rotation) < 1e-2f);
        Assert.Equal(1, count.Value);
        Assert.Null(valve.GetComponent<IA_RotateToTransform>());
    }

    [Fact]
    public void G32_AddForcePushesTheBodyThatEnteredTheTriggerCollider()
    {
        EngineHost.Build(() =>
        {
            var zone = new GameObject("Launcher");
            // Zone is a trigger collider at the origin, and the ball starts outside it at x = 5.
            zone.AddComponent<BoxCollider>().isTrigger = true;
            zone.AddComponent<TriggerCollider>();
            var push = zone.AddComponent<TA_AddForce>();
            push.UseHitCollider = true;
            push.Force = 10;
            push.ForceDirection = Vector3.up;
        });
        var ball = At("Ball", new Vector3(5, 0, 0));
        ball.gameObject.AddComponent<SphereCollider>();
        var body = ball.gameObject.AddComponent<Rigidbody>();
        body.useGravity = false;
        EngineHost.RunFrames(6);

        // Moving the ball into the zone makes it enter the trigger collider. The push uses the
        // entering collider's body.
        ball.position = Vector3.zero;
        EngineHost.RunFrames(2);

        // The body is expected to end with velocity exactly Force × ForceDirection, (0, 10, 0).
        // Gravity is off, so nothing else changes it.
        Assert.Equal(new Vector3(0, 10, 0), body.velocity);
        Assert.True(ball.position.y > 0.1f);
    }

    [Fact]
    public void G32_MoverAndRotatorActionsWithoutIndexUseTheObjectsOwnIndex()
    {
        SmoothObjectMover lift = null;
        SmoothObjectRotator gate = null;
        TA_MovingObject_SetIndex move = null;
        TA_RotateObject rotate = null;
        var done = Done(out Index arrived);
        EngineHost.Build(() =>
        {
            lift = new GameObject("Lift").AddComponent<SmoothObjectMover>();
            lift.Positions = new List<Transform> { At("Down", Vector3.zero), At("Up", new Vector3(0, 3, 0)) };
            lift.MaxSpeed = 5;
            lift.Acceleration = 20;
            lift.TriggerOnCompletion = true;
            lift.TriggerToCall = done;
            gate = new GameObject("Gate").AddComponent<SmoothObjectRotator>();
            gate.Rotations = new List<Transform> { At("Shut", Vector3.zero), At("Open", Vector3.zero, 90) };
            gate.MaxSpeed = 180;
            gate.Acceleration = 180;
            gate.DecelerateThreshold = SmoothObjectRotator.Threshold.Deceleration;
            gate.Deceleration = 180;
        });
        var trigger = Trigger("Call", go =>
        {
            move = go.AddComponent<TA_MovingObject_SetIndex>();
            move.MovingObject = lift;
            move.AddOrSetIndex = TA_MovingObject_SetIndex.SetIndexType.Set;
            // Set mode with Value 1 sends the lift to Positions[1] at (0, 3, 0) and the gate to
            // Rotations[1] at 90°. 150 frames (3 s) are expected to be enough for both.
            move.Value = 1;
            rotate = go.AddComponent<TA_RotateObject>();
            rotate.RotatingObject = gate;
            rotate.AddOrSetIndex = TA_RotateObject.SetIndexType.Set;
            rotate.Value = 1;
        });
        EngineHost.RunFrame();

        trigger.Trigger();
        EngineHost.RunFrames(150);

        Near(new Vector3(0, 3, 0), lift.transform.position);
        Assert.Equal(1, arrived.Value);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0), gate.transform.rotation) < 1f, "gate at " + gate.transform.eulerAngles);

        // with SetIndex off they leave the index alone and only start the objects towards it
        move.SetIndex = rotate.SetIndex = false;
        // The objects' own indices are set back to 0 directly, so the next trigger must move them
        // back to the first position and rotation.
        lift.Index.SetIndex(0);
        gate.Index.SetIndex(0);
        trigger.Trigger();
        EngineHost.RunFrames(150);
        Near(Vector3.zero, lift.transform.position);
        Assert.True(Quaternion.Angle(Quaternion.identity, gate.transform.rotation) < 1f, "gate at " + gate.transform.eulerAngles);
    }

    [Fact]
    public void G32_ModifyPathObjectPutsTheObjectOnAPathAndPausesIt()
    {
        PathSystem path = null;
        PathObject cart = null;
        EngineHost.Build(() =>
        {
            path = new GameObject("Path").AddComponent<PathSystem>();
            path.PathPoints = new List<Transform> { At("Start", new Vector3(0, 0, 1)) };
            // DistancePoints run along z from 1 to 9. Setting the path should put the cart on its
            // first point at once.
            path.DistancePoints = new List<Vector3> { new Vector3(0, 0, 1), new Vector3(0, 0, 5), new Vector3(0, 0, 9) };
            cart = new GameObject("Cart").AddComponent<PathObject>();
            cart.OrientForward = false;
        });
        var start = Trigger("Start", go =>
        {
            var modify = go.AddComponent<TA_ModifyPathObject>();
            modify.PathObjectToUse = cart;
            modify.SetPath = true;
            modify.PathSystemToUse = path;
            modify.SetSpeed = true;
            // At speed 10, 30 frames (0.6 s) move the cart 6 units along z, from 1 to 7.
            modify.Speed = 10;
        });
        var pause = Trigger("Pause", go =>
        {
            var modify = go.AddComponent<TA_ModifyPathObject>();
            modify.PathObjectToUse = cart;
            modify.PauseInterpolation = true;
        });
        EngineHost.RunFrame();

        start.Trigger();
        Near(new Vector3(0, 0, 1), cart.transform.position);
        EngineHost.RunFrames(30);
        Near(new Vector3(0, 0, 7), cart.transform.position, 0.05f);
        pause.Trigger();
        EngineHost.RunFrames(5);

        Near(new Vector3(0, 0, 7), cart.transform.position, 0.05f);
    }

    [Fact]
    public void G32_AnimationsSetTheAnimatorParameters()
    {
        Animator animator = null, wingAnimator = null;
        var trigger = Trigger("Door", go =>
        {
            animator = go.AddComponent<Animator>();
            var wing = new GameObject("Wing");
            wing.transform.parent = go.transform;
            wingAnimator = wing.AddComponent<Animator>();
            var animations = go.AddComponent<TA_Animations>();
            animations.SetBool = true;
            animations.BoolParameter = "Open";
            // Toggle flips Open each run: true after the first trigger, false after the second.
            animations.NewBool = TA_Animations.BoolType.Toggle;
            animations.SetFloat = true;
            animations.FloatParameter = "Speed";
            animations.NewFloat = 2.5f;
            animations.SetTrigger = true;
            animations.TriggerParameter = "Slam";
            // The children variant is expected to set Stage both on the root animator and on the
            // Wing child's animator.
            var inChildren = go.AddComponent<TA_AnimationsInChildren>();
            inChildren.SetInt = true;
            inChildren.IntParameter = "Stage";
            inChildren.NewInt = 3;
        });
        // This TA_Animations object has no Animator. The test expects Trigger to return 0 and the
        // component to disable itself.
        var broken = new GameObject("Broken").AddComponent<TA_Animations>();
        EngineHost.RunFrame();

        trigger.Trigger();

        Assert.True(animator.GetBool("Open"));
        Assert.Equal(2.5f, animator.GetFloat("Speed"));
        Assert.True(animator.GetBool("Slam"));
        Assert.Equal(3, animator.GetInteger("Stage"));
        Assert.Equal(3, wingAnimator.GetInteger("Stage"));
        trigger.Trigger();
        Assert.False(animator.GetBool("Open"));
        Assert.Equal(0, broken.Trigger());
        Assert.False(broken.enabled);
    }

    [Fact]
    public void G32_PlaceTeleportFlyToTheHandAndAnimateTheCamera()
    {
        var player = PlayerWorld.Build(new Vector3(0, 1, 0));
        var spot = At("Spot", new Vector3(5, 3, 5), 90);
        var orb = At("Orb", new Vector3(0, 1, 8));
        var box = At("Box", Vector3.zero);
        var lamp = At("Lamp", Vector3.zero);
        var trigger = Trigger("Player", go =>
        {
            var teleportBox = go.AddComponent<TA_TeleportObject>();
            teleportBox.ObjectToTeleport = box;
            teleportBox.PositionToTeleportTo = spot;
            teleportBox.SetRotation = true;
            var setLamp = go.AddComponent<TA_SetPosition>();
            setLamp.TransformToSet = lamp;
            setLamp.TargetTransform = spot;
            var teleport = go.AddComponent<TA_TeleportPlayer>();
            teleport.PositionToTeleportTo = spot;
            teleport.SetRotation = true;
            var fly = go.AddComponent<TA_FlyTowardsPlayer>();
            fly.TransformsToTranslate.Add(orb);
            fly.Duration = 0.2f;
            var camera = go.AddComponent<TA_Animations>();
            camera.UseMainCameraAnimator = true;
            camera.SetBool = true;
            camera.BoolParameter = "Dizzy";
        });
        EngineHost.RunFrame();

        trigger.Trigger();
        // Fifteen frames (0.3 s) cover the orb's 0.2 s flight to the hand.
        EngineHost.RunFrames(15);

        Assert.Equal(spot.rotation, box.rotation);
        Assert.Equal(spot.position, lamp.position);
        // TA_SetPosition copies only the position, so the lamp keeps its identity rotation.
        Assert.Equal(Quaternion.identity, lamp.rotation);
        // The test expects the player at (5, 0.9, 5) and not at the spot's y of 3, with the spot's
        // 90° yaw.
        Near(new Vector3(5, 0.9f, 5), player.transform.position, 0.01f);
        Assert.Equal(90, player.transform.eulerAngles.y, 1);
        Near(player.HandPosition.position, orb.position, 0.05f);
        Assert.True(player.Common.CameraRootAnimator.GetBool("Dizzy"));
    }
}
