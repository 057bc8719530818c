/*
 * Tests for the trigger engine. Each one builds a scene of triggers, actions and bodies, steps
 * frames, and counts how often a trigger's actions ran. Counting<T> wraps a trigger of type T in
 * EngineHost.Build and attaches one counting action through TriggerScene.Counting. The test reads
 * the Index it returns after stepping frames. Setup callbacks run inside the same build, so the
 * trigger's fields are set before its Awake, as in a loaded scene. Some tests use PlayerWorld to
 * bring in the player rig.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class G30_TriggerEngineTests : GameTest
{
    // A trigger of type T whose one action adds 1 to the returned Index (built like a scene: Awake after the fields).
    static T Counting<T>(string name, out Index count, System.Action<T> setup = null) where T : TriggerAbstract
    {
        T trigger = null;
        Index index = null;
        // The GameObject, the trigger, the counting action and the setup all happen inside one
        // build, so the setup runs before the trigger first starts.
        EngineHost.Build(() =>
        {
            var go = new GameObject(name);
            trigger = go.AddComponent<T>();
            index = TriggerScene.Counting(go);
            setup?.Invoke(trigger);
        });
        // The out parameter is assigned only after Build returns, because a lambda cannot write to
        // an out parameter.
        count = index;
        return trigger;
    }

    [Fact]
    public void G30_ActionsRunInOrderWithTheirDelays()
    {
        GameObject first = null, second = null;
        TriggerCall trigger = null;
        EngineHost.Build(() =>
        {
            first = new GameObject("First");
            first.SetActive(false);
            second = new GameObject("Second");
            second.SetActive(false);
            var go = new GameObject("Trigger");
            trigger = go.AddComponent<TriggerCall>();
            go.AddComponent<TA_SetGameObjects>().ObjectsToActivate.Add(first);
            // The two activating actions are split by a 0.3 s delay, and actions run in the order
            // they were added.
            go.AddComponent<TA_Delay>().Delay = 0.3f;
            go.AddComponent<TA_SetGameObjects>().ObjectsToActivate.Add(second);
        });
        EngineHost.RunFrame();

        trigger.Trigger();

        Assert.True(first.activeSelf);
        Assert.False(second.activeSelf);
        // Ten frames are 0.2 s, still inside the 0.3 s delay. Twenty frames reach 0.4 s, past it.
        EngineHost.RunFrames(10);
        Assert.False(second.activeSelf);
        EngineHost.RunFrames(10);
        Assert.True(second.activeSelf);
        // The test expects Triggered to read false again once the delayed action has run.
        Assert.False(trigger.Triggered);
    }

    [Fact]
    public void G30_OneShotTriggersOnceAndATriggerWithoutActionsIsDisabled()
    {
        var trigger = Counting<TriggerCall>("OneShot", out Index count, t => t.OneShot = true);
        // A trigger with no actions, built outside Counting, is expected to disable itself.
        var empty = new GameObject("Empty").AddComponent<TriggerCall>();

        trigger.Trigger();
        trigger.Trigger();

        Assert.Equal(1, count.Value);
        Assert.False(trigger.CanTrigger);
        // After the first call, OneShot blocks any further calls and clears CanTrigger.
        Assert.False(empty.enabled);
    }

    [Fact]
    public void G30_ARecursiveTriggerIsStoppedWithinTheFrame()
    {
        var trigger = Counting<TriggerCall>("Loop", out Index count, t =>
        {
            var call = t.gameObject.AddComponent<TA_CallTrigger>();
            // The trigger calls itself and resets itself each time. It must stop after 2 to 12
            // runs and log the loop message quoted below.
            call.TriggerToCall = t;
            call.ResetTrigger = true;
        });
        EngineHost.RunFrame();

        trigger.Trigger();

        Assert.InRange(count.Value, 2, 12);
        Assert.Contains(EngineHost.Log, l => l.Contains("Possible infinite resursive loop in Loop"));
    }

    [Fact]
    public void G30_TriggerColliderFiresWhenTheTaggedBodyEnters()
    {
        var zone = Counting<TriggerCollider>("Zone", out Index count, t =>
        {
            var box = t.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = Vector3.one * 2;
            t.UseTag = true;
            t.Tag = "Player";
        });
        Transform Body(string tag)
        {
            var go = new GameObject(tag);
            go.tag = tag;
            go.transform.position = new Vector3(10, 0, 0);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>().isKinematic = true;
            return go.transform;
        }
        // Both bodies start far from the zone at x 10, so they enter it rather than start inside
        // it.
        var stranger = Body("Untagged");
        var player = Body("Player");
        EngineHost.RunFrames(6);

        // The untagged body moves in first and must not count. The tagged body then counts once,
        // and GetHitCollider names it.
        stranger.position = Vector3.zero;
        EngineHost.RunFrames(2);
        Assert.Equal(0, count.Value);
        player.position = Vector3.zero;
        EngineHost.RunFrames(2);
        Assert.Equal(1, count.Value);
        Assert.Equal("Player", zone.GetHitCollider.name);
    }

    [Fact]
    public void G30_TriggerColliderIgnoresBodiesThatStartInside()
    {
        // Both the zone and the body start at the origin, overlapping from the first frame, and
        // the test expects no count.
        Counting<TriggerCollider>("Zone", out Index count, t => t.gameObject.AddComponent<BoxCollider>().isTrigger = true);
        var body = new GameObject("Body");
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().isKinematic = true;

        EngineHost.RunFrames(10);

        Assert.Equal(0, count.Value);
    }

    // Issue 22 item 19: a collider without a rigidbody, in a zone that looks for one rigidbody, threw.
    [Fact]
    public void G30_TriggerColliderLooksForItsRigidbodyOnly()
    {
        var body = new GameObject("Body");
        body.transform.position = new Vector3(10, 0, 0);
        body.AddComponent<BoxCollider>();
        var rigidbody = body.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(-10, 0, 0);
        wall.AddComponent<BoxCollider>();
        // The zone filters on one rigidbody. The wall has a collider but no rigidbody, so moving
        // it in must neither count nor log an exception.
        Counting<TriggerCollider>("Zone", out Index count, t =>
        {
            t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            t.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            t.UseRigidbody = true;
            t.RigidbodyToFind = rigidbody;
        });
        EngineHost.RunFrames(6);

        wall.transform.position = Vector3.zero;
        EngineHost.RunFrames(2);
        Assert.Equal(0, count.Value);
        body.transform.position = Vector3.zero;
        EngineHost.RunFrames(2);

        Assert.Equal(1, count.Value);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void G30_SpecificTransformsAreCheckedOnTheirUpdateInterval()
    {
        var marker = new GameObject("Marker").transform;
        var far = new GameObject("Far").transform;
        far.position = new Vector3(50, 0, 0);
        // The far transform at x 50 is outside both boxes, while the marker at the origin is
        // inside them. Or needs one of the transforms inside, And needs all.
        var or = Counting<TriggerCollider_SpecificTransforms>("Or", out Index orCount, t =>
        {
            t.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 4;
            // An empty BoxColliders array is set on purpose. The test expects the checks to find
            // the boxes added to the object.
            t.BoxColliders = new BoxCollider[0];
            t.SpecificTransforms = new List<Transform> { far, marker };
        });
        Counting<TriggerCollider_SpecificTransforms>("And", out Index andCount, t =>
        {
            t.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 4;
            // Issue 22 item 20: the marker inside both boxes counted twice, as if the far one were in too.
            t.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 2;
            t.BoxColliders = new BoxCollider[0];
            t.SpecificTransforms = new List<Transform> { far, marker };
            t.SpecificTransformsGate = TriggerCollider_SpecificTransforms.SpecificTransformsGateEnum.AND;
        });
        var firedOn = new List<int>();

        // Records the frame of each rise in Or's count over 16 frames.
        for (int i = 0; i < 16; i++)
        {
            int before = orCount.Value;
            EngineHost.RunFrame();
            if (orCount.Value != before) firedOn.Add(Time.frameCount);
        }

        // Or fires on frames 8 and 16, once per 8-frame check. And never fires, because the far
        // transform is never inside, even though the marker sits in both of its boxes.
        Assert.Equal(new[] { 8, 16 }, firedOn);
        Assert.Equal(0, andCount.Value);
        Assert.True(or.enabled);
    }

    [Fact]
    public void G30_EventConditionListTriggersWhileAllConditionsAreMet()
    {
        var watched = new GameObject("Watched").AddComponent<TriggerCall>();
        Counting<TriggerEventConditionList>("Conditions", out Index count, t =>
        {
            t.UpdatePriority = StaticHelperClass.UpdatePriority.A_High;
            // The first condition is the one its RequireComponent added.
            var conditions = new[] { t.GetComponent<EventCondition>(), t.gameObject.AddComponent<EventCondition>() };
            // With ConditionNumber set to i + 1 below, the two conditions read: activated count ≥
            // 1, and activated count < 2.
            conditions[0].MyConditionType = LM_Eval_CallTrigger.ConditionType.EqualOrHigherThan;
            conditions[1].MyConditionType = LM_Eval_CallTrigger.ConditionType.LowerThan;
            for (int i = 0; i < 2; i++)
            {
                conditions[i].MyVariableToCheck = EventCondition.VariableToCheck.TriggerActivatedCount;
                conditions[i].TriggerToCheck = watched;
                conditions[i].ConditionNumber = i + 1;
            }
        });
        EngineHost.RunFrames(4);
        Assert.Equal(0, count.Value);

        // One trigger makes the count 1, which meets both conditions. The list fires twice in
        // these four frames.
        watched.Trigger();
        EngineHost.RunFrames(4);
        Assert.Equal(2, count.Value);

        // A count of 2 fails the lower-than-2 condition, so the total must stay at 2.
        watched.Trigger();
        EngineHost.RunFrames(4);
        Assert.Equal(2, count.Value);
    }

    [Fact]
    public void G30_DebugKeyTriggersOncePerPress()
    {
        Counting<TriggerInteractDebugKeyPress>("Debug", out Index count);
        EngineHost.RunFrame();

        // The key is held for three frames but must trigger only once.
        Input.SetKey(KeyCode.T, true);
        EngineHost.RunFrames(3);

        Assert.Equal(1, count.Value);
    }

    [Fact]
    public void G30_RemoteActivatorTriggersTheTriggerOfTheKeyPressed()
    {
        Counting<TriggerCall>("A", out Index a);
        Counting<TriggerCall>("B", out Index b);
        // With no triggers found yet, the activator is disabled after its first frame.
        // FindAllTriggers and re-enabling it are both needed before a key works.
        var activator = new GameObject("Remote").AddComponent<RemoteTriggerActivator>();
        EngineHost.RunFrame();
        Assert.False(activator.enabled);

        activator.FindAllTriggers();
        activator.enabled = true;
        // Keypad1 must reach trigger B and not A. A TextMeshPro label must show the pairing as "B:
        // [Keypad1]".
        Input.SetKey(KeyCode.Keypad1, true);
        EngineHost.RunFrame();

        Assert.Equal(0, a.Value);
        Assert.Equal(1, b.Value);
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshPro>(), t => t.text == "B: [Keypad1]");
    }

    [Fact]
    public void G30_LookDirectionTriggersOnlyForAnUnobstructedTargetInView()
    {
        // Without a player, the look direction comes from this camera, tagged MainCamera, at the
        // origin facing +z.
        var camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Transform Target(Vector3 at)
        {
            var t = new GameObject("Target").transform;
            t.position = at;
            return t;
        }
        void LooksAt(TriggerLookDirection t, Vector3 at, TriggerLookDirection.ObstructionCondition obstruction)
        {
            t.Target = Target(at);
            t.LookDirection = TriggerLookDirection.DirectionCondition.PlayerLooksAt;
            t.Obstruction = obstruction;
            // A layer mask of 1 selects only layer 0, the default layer the wall is on.
            t.ObstructingLayers = 1;
        }
        Counting<TriggerLookDirection>("Ahead", out Index ahead, t => LooksAt(t, new Vector3(0, 0, 10), TriggerLookDirection.ObstructionCondition.DoNotCheck));
        Counting<TriggerLookDirection>("Behind", out Index behind, t => LooksAt(t, new Vector3(0, 0, -10), TriggerLookDirection.ObstructionCondition.DoNotCheck));
        // The wall's centre (1.5, 0, 5) is the midpoint of the line from the camera to (3, 0, 10),
        // so it blocks this target until it is destroyed.
        Counting<TriggerLookDirection>("Walled", out Index walled, t => LooksAt(t, new Vector3(3, 0, 10), TriggerLookDirection.ObstructionCondition.Unobstructed));
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(1.5f, 0, 5);
        wall.AddComponent<BoxCollider>();

        EngineHost.RunFrame();

        // The target ahead is seen, the one behind is not, and the blocked one waits for the wall
        // to go.
        Assert.True(ahead.Value > 0);
        Assert.Equal(0, behind.Value);
        Assert.Equal(0, walled.Value);
        Object.Destroy(wall);
        EngineHost.RunFrames(2);
        Assert.True(walled.Value > 0);
    }

    [Fact]
    public void G30_TriggerOnAwakeRunsItsActionsWhenLoaded()
    {
        Counting<TriggerOnAwake>("OnAwake", out Index count);

        Assert.Equal(1, count.Value);
    }

    [Fact]
    public void G30_PlayerRespawnAndAFullSettingsResetTriggerTheirListeners()
    {
        var player = PlayerWorld.Build(new Vector3(0, 1, 0));
        Counting<TriggerOnPlayerRespawn>("OnRespawn", out Index respawns);
        Counting<TriggerOnResetAllPlayerSettings>("OnReset", out Index resets);

        // Twenty frames let the respawn finish. The test expects the player back in Standard by
        // the end.
        player.SetState(typeof(Player_State_Respawn));
        EngineHost.RunFrames(20);
        // Resetting with the second argument false must not reach the OnReset trigger.
        player.Common.ResetAllPlayerSettings(true, false);
        Assert.Equal(0, resets.Value);
        player.Common.ResetAllPlayerSettings(true, true);

        Assert.Equal(1, respawns.Value);
        Assert.Equal(1, resets.Value);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
    }

    [Fact]
    public void G30_EventConditionsSeeThePlayerInTheirBoxAndState()
    {
        var player = PlayerWorld.Build(new Vector3(0, 1, 0));
        Counting<TriggerEventConditionList>("Box", out Index inBox, t =>
        {
            // The box centred at x 10 is 4 wide, so the player at x 0 starts outside it. Moving
            // the player to (10, 1, 0) puts it inside.
            t.transform.position = new Vector3(10, 1, 0);
            t.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 4;
            t.GetComponent<EventCondition>().MyVariableToCheck = EventCondition.VariableToCheck.PlayerInsideTriggerBox;
            t.GetComponent<EventCondition>().ConditionNumber = 1;
            t.OneShot = true;
        });
        Counting<TriggerEventConditionList>("State", out Index inState, t =>
        {
            t.GetComponent<EventCondition>().MyVariableToCheck = EventCondition.VariableToCheck.PlayerIsInSpecificState;
            t.GetComponent<EventCondition>().TargetPlayerStateString = nameof(Player_State_StopAndLook);
            t.GetComponent<EventCondition>().ConditionNumber = 1;
            t.OneShot = true;
        });
        EngineHost.RunFrames(16);
        Assert.Equal(0, inBox.Value + inState.Value);

        // The move and the state change happen together. Sixteen frames give both OneShot lists
        // time to fire once.
        player.transform.position = new Vector3(10, 1, 0);
        player.SetState(typeof(Player_State_StopAndLook));
        EngineHost.RunFrames(16);

        Assert.Equal(1, inBox.Value);
        Assert.Equal(1, inState.Value);
    }

    [Fact]
    public void G30_LightActivationTriggersWhenItsPointComesIntoTheLight()
    {
        PlayerWorld.Build(new Vector3(0, 1, 0));
        var roof = new GameObject("Roof");
        // The roof spans x 3 to 7 at y 4. The line from the lamp at (0, 10, 0) to the sensor at
        // (5, 0.5, 0) crosses y 4 at about x 3.2, so the roof shades the sensor.
        roof.transform.position = new Vector3(5, 4, 0);
        roof.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 4);
        Counting<TriggerLightActivation>("Sensor", out Index count, t =>
        {
            // PointsToCheck is set to an empty list, and the test expects the check to go by the
            // sensor's own light collider.
            t.transform.position = new Vector3(5, 0.5f, 0);
            t.LightCheckCollider = t.gameObject.AddComponent<BoxCollider>();
            t.LightCheckCollider.isTrigger = true;
            t.PointsToCheck = new List<Transform>();
        });
        EngineHost.RunFrames(3);
        Assert.Equal(0, count.Value);

        // With the roof gone, the sensor is lit and fires once within three frames.
        Object.Destroy(roof);
        EngineHost.RunFrames(3);

        Assert.Equal(1, count.Value);
    }
}
