/*
 * Tests for the trigger actions that run in a TriggerCall. TriggerScene builds each trigger object
 * inside EngineHost.Build and lets a callback add its action components. The tests assume the
 * trigger runs these actions in the order they were added. Each test builds its scene objects,
 * fires Trigger(), advances time with EngineHost.RunFrame or RunFrames, and then asserts on the
 * resulting state. Index components act as counters: AddOne attaches a TA_SetIndex that raises an
 * index by one every time its trigger runs.
 */
using System.Collections.Generic;
using System.Linq;
using CachedShadowMap.Runtime.MonoBehaviours;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// A TriggerCall whose actions the setup adds (in GetComponents order), built like a scene; counting actions; and a
// TriggerCall without actions that reports each call.
static class TriggerScene
{
    /// <summary>
    /// Creates the object, its TriggerCall and every action inside one EngineHost.Build callback.
    /// The trigger is captured through the closure variable and returned once Build has returned.
    /// </summary>
    public static TriggerCall Call(string name, System.Action<GameObject> actions)
    {
        TriggerCall trigger = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject(name);
            trigger = go.AddComponent<TriggerCall>();
            // The actions callback runs after the TriggerCall is added, so it can reach the
            // trigger with go.GetComponent<TriggerCall>(), as the gate in the Cond_Index test
            // does.
            actions(go);
        });
        return trigger;
    }

    /// <summary>
    /// TA_SetIndex with Change Add and Value 1 increments the index by one per run. Calling this
    /// twice on one object adds two separate actions, so one run adds two.
    /// </summary>
    public static void AddOne(GameObject go, Index index)
    {
        var add = go.AddComponent<TA_SetIndex>();
        add.Index = index;
        add.Change = TA_SetIndex.ChangeType.Add;
        add.Value = 1;
    }

    /// <summary>
    /// Adds the counted Index to the trigger's own object and returns it, so the trigger counts its
    /// own runs.
    /// </summary>
    public static Index Counting(GameObject go)
    {
        var index = go.AddComponent<Index>();
        AddOne(go, index);
        return index;
    }

    /// <summary>
    /// Built outside EngineHost.Build and with no actions, so UsableWithoutTriggerActions is set.
    /// Each activation is reported through OnTriggerActivated.
    /// </summary>
    public static TriggerCall Counter(string name, System.Action fired)
    {
        var trigger = new GameObject(name).AddComponent<TriggerCall>();
        trigger.UsableWithoutTriggerActions = true;
        trigger.OnTriggerActivated += () => fired();
        return trigger;
    }
}

public class G31_TriggerActionTests : GameTest
{
    static TriggerCall Trigger(string name, System.Action<GameObject> actions) => TriggerScene.Call(name, actions);
    static void AddOne(GameObject go, Index index) => TriggerScene.AddOne(go, index);

    /// <summary>
    /// Materials get names so that assertions can compare them by name.
    /// </summary>
    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    [Fact]
    public void G31_CallTriggerStartsPausesAndContinuesAndSetIfCanTriggerBlocks()
    {
        var steps = new GameObject("Steps").AddComponent<Index>();
        // Door runs one increment, a 0.2 s delay, and then a second increment. Reaching steps = 2
        // therefore needs the delay to have been passed or continued.
        var door = Trigger("Door", go =>
        {
            AddOne(go, steps);
            go.AddComponent<TA_Delay>().Delay = 0.2f;
            AddOne(go, steps);
        });
        TriggerCall Caller(string name, TA_CallTrigger.TriggerCondition condition) => Trigger(name, go =>
        {
            var call = go.AddComponent<TA_CallTrigger>();
            call.TriggerToCall = door;
            call.SetTriggerTo = condition;
        });
        // Both callers drive the same door: one starts or continues it, the other pauses it.
        var start = Caller("Start", TA_CallTrigger.TriggerCondition.StartOrContinue);
        var pause = Caller("Pause", TA_CallTrigger.TriggerCondition.Pause);
        // TA_SetIfCanTrigger on door is expected to leave door.CanTrigger false, so later start
        // calls cannot run it.
        var block = Trigger("Block", go => go.AddComponent<TA_SetIfCanTrigger>().Triggers.Add(door));
        EngineHost.RunFrame();

        start.Trigger();
        // The pause fires in the same frame as the start, so only the increment before the delay
        // has run.
        pause.Trigger();
        // Twenty frames are more than enough to pass the 0.2 s delay. Steps staying at 1 therefore
        // shows that the pause holds.
        EngineHost.RunFrames(20);
        Assert.Equal(1, steps.Value);

        start.Trigger();
        // This is asserted with no frame advanced, so the test expects continuing to run the
        // remaining increment within the Trigger call itself.
        Assert.Equal(2, steps.Value);

        block.Trigger();
        start.Trigger();
        EngineHost.RunFrames(20);
        // After the block, starting again does nothing even with frames for the delay, so steps
        // stays at 2.
        Assert.Equal(2, steps.Value);
        Assert.False(door.CanTrigger);
    }

    [Fact]
    public void G31_CondIndexStopsTheTriggerAndCallsFeedbackWhenNotMet()
    {
        var lever = new GameObject("Lever").AddComponent<Index>();
        var opened = new GameObject("Opened");
        opened.SetActive(false);
        var buzzes = new GameObject("Buzzes").AddComponent<Index>();
        var buzzer = Trigger("Buzzer", go => AddOne(go, buzzes));
        TriggerCall gate = null;
        // Gate first checks lever == 1. If that fails, it stops itself and calls buzzer.
        // TA_SetGameObjects after the check only runs when the condition holds.
        gate = Trigger("Gate", go =>
        {
            var condition = go.AddComponent<TA_Cond_Index>();
            // The condition stops the trigger it belongs to, which Call has already added when
            // this callback runs.
            condition.TriggerToStop = go.GetComponent<TriggerCall>();
            condition.IndexToCheckWith = lever;
            condition.Is = TA_Cond_Index.ConditionType.EqualTo;
            condition.IntToCheckAgainst = 1;
            condition.CallTriggerIfConditionIsNotMet = true;
            condition.TriggerToCallIfConditionIsNotMet = buzzer;
            go.AddComponent<TA_SetGameObjects>().ObjectsToActivate.Add(opened);
        });

        // Lever is still 0: the gate stops before activating opened, and buzzer counts one call.
        gate.Trigger();
        Assert.False(opened.activeSelf);
        Assert.Equal(1, buzzes.Value);

        lever.Value = 1;
        // With lever = 1 the condition is met, so opened is activated and buzzer is not called
        // again (buzzes stays 1).
        gate.Trigger();
        Assert.True(opened.activeSelf);
        Assert.Equal(1, buzzes.Value);
    }

    [Fact]
    public void G31_IndexedActionsPickTheirTarget()
    {
        var index = new GameObject("Index").AddComponent<Index>();
        // Index value 1 picks the second lamp and the second event below.
        index.Value = 1;
        var lamps = Enumerable.Range(0, 3).Select(i => new GameObject("Lamp" + i)).ToList();
        var heard = new List<int>();
        var trigger = Trigger("Pick", go =>
        {
            var toggle = go.AddComponent<TA_ToggleGameObject>();
            toggle.UseIndex = true;
            toggle.IndexUsed = index;
            // With SetOffIndexToOpposite, the lamps not at the index are set opposite to the
            // picked one. The assertion expects lamp 1 off and lamps 0 and 2 on.
            toggle.SetOffIndexToOpposite = true;
            toggle.ObjectsToToggle = lamps;
            var unityEvent = go.AddComponent<TA_UnityEvent>();
            unityEvent.UseIndex = true;
            unityEvent.IndexUsed = index;
            // Only Events[1] should fire for index 1, so heard ends as exactly [1].
            unityEvent.Events = new List<UnityEvent> { new UnityEvent(), new UnityEvent() };
            unityEvent.Events[0].AddListener(() => heard.Add(0));
            unityEvent.Events[1].AddListener(() => heard.Add(1));
            go.AddComponent<TA_TriggerPrint>().MessageToPrint = "picked";
        });

        trigger.Trigger();

        Assert.Equal(new[] { true, false, true }, lamps.Select(l => l.activeSelf));
        Assert.Equal(new[] { 1 }, heard);
        // The print action's log line is expected to start with the message, then the trigger's
        // name and "[Triggers]" in brackets.
        Assert.Contains(EngineHost.Log, l => l.StartsWith("picked [Pick] [Triggers]"));
    }

    [Fact]
    public void G31_SpawnedObjectsAreActivatedAndLitByTheFollowingActions()
    {
        var prefab = EngineHost.CreatePrefab("Lamp");
        // The prefab is inactive and its light disabled, so every change seen on the clone comes
        // from the later actions.
        prefab.SetActive(false);
        prefab.AddComponent<Light>().enabled = false;
        var spot = new GameObject("Spot").transform;
        spot.position = new Vector3(1, 2, 3);
        TA_SpawnObject spawn = null;
        var trigger = Trigger("Spawner", go =>
        {
            spawn = go.AddComponent<TA_SpawnObject>();
            spawn.ObjectsToSpawn = new List<GameObject> { prefab };
            spawn.SpawnTransform = spot;
            var activate = go.AddComponent<TA_ActivateGameObject>();
            activate.UseSpawnedObjects = true;
            activate.TriggerActionThatSpawns = spawn;
            // Activation waits 0.1 s, while the TA_Delay after it holds the light action back for
            // 0.2 s.
            activate.Delay = 0.1f;
            go.AddComponent<TA_Delay>().Delay = 0.2f;
            var light = go.AddComponent<TA_ToggleLightComponent>();
            light.UseSpawnedObjects = true;
            light.TriggerActionThatSpawns = spawn;
        });

        trigger.Trigger();
        // Single() expects exactly one spawned object for the one prefab and throws otherwise.
        var lamp = spawn.SpawnedObjects.Single();
        Assert.Equal(new Vector3(1, 2, 3), lamp.transform.position);
        Assert.False(lamp.activeSelf);
        // Seven frames pass the 0.1 s activation delay but not the 0.2 s TA_Delay, so the clone is
        // active while its light is still off.
        EngineHost.RunFrames(7);
        Assert.True(lamp.activeSelf);
        Assert.False(lamp.GetComponent<Light>().enabled);
        EngineHost.RunFrames(10);

        Assert.True(lamp.GetComponent<Light>().enabled);
        // Only the clone is changed. The prefab stays inactive.
        Assert.False(prefab.activeSelf);
    }

    [Fact]
    public void G31_LightActionsSwitchLightsCordsAndCrystals()
    {
        // Creates a lamp under parent with the given tag. A null parent leaves it at the scene
        // root.
        Light Lamp(Transform parent, string tag = "Untagged")
        {
            var go = new GameObject("Lamp");
            go.tag = tag;
            go.transform.parent = parent;
            return go.AddComponent<Light>();
        }
        var room = new GameObject("Room").transform;
        var plain = Lamp(room);
        var excepted = Lamp(room);
        var tagged = Lamp(room, "KeepOn");
        // Extra is outside room and starts disabled. It is reached only through
        // ExtraLightsToToggle.
        var extra = Lamp(null);
        extra.enabled = false;
        Material on = Mat("On"), off = Mat("Off");
        var cordRenderer = new GameObject("CordPart").AddComponent<MeshRenderer>();
        cordRenderer.sharedMaterial = off;
        var cords = new GameObject("Cords");
        // The cord sits on the Cords object itself, which FindAllChildedToObject is expected to
        // include. It starts with the off material.
        var cord = cords.AddComponent<Cord>();
        cord.CordPartThatChangesMaterial = cordRenderer;
        cord.OnMaterial = on;
        cord.OffMaterial = off;
        var crystals = new[] { new GameObject("Mother").AddComponent<CrystalBall>(), new GameObject("Connector").AddComponent<CrystalBall>() };
        var hx = new GameObject("Fog").AddComponent<HxVolumetricLight>();
        var cached = new GameObject("Cached").AddComponent<CachedShadowMapLight>();
        // The test expects TA_UpdateAllCachedShadowMaps to make ShadowMapResolution match this
        // Resolution of 512.
        cached.Resolution = 512;
        var trigger = Trigger("Blackout", go =>
        {
            var all = go.AddComponent<TA_ToggleAllLights>();
            all.SetLightsTo = TA_ToggleGameObject.ActiveState.Deactivate;
            all.AllLightsParentObject = room;
            all.Exceptions.Add(excepted);
            all.ExceptionTags.Add("KeepOn");
            all.ExtraLightsToToggle.Add(extra);
            var toggleCords = go.AddComponent<TA_ToggleCords>();
            toggleCords.AssignCords = TA_ToggleCords.CordChoosingType.FindAllChildedToObject;
            toggleCords.FindChildedCordsHere = cords;
            toggleCords.SetTo = TA_ToggleCords.StateType.Toggle;
            var mothers = go.AddComponent<TA_ToggleMothersAndConnectors>();
            mothers.FindAllInSceneAutomatically = true;
            mothers.SetObjectsTo = TA_ToggleGameObject.ActiveState.Deactivate;
            var density = go.AddComponent<TA_SetHxDensity>();
            density.HxLight = hx;
            density.Density = 0.7f;
            go.AddComponent<TA_UpdateAllCachedShadowMaps>();
        });

        trigger.Trigger();

        // Only plain is switched off. Excepted (listed exception) and tagged (KeepOn tag) stay on,
        // and extra stays off under Deactivate.
        Assert.False(plain.enabled);
        Assert.True(excepted.enabled);
        Assert.True(tagged.enabled);
        Assert.False(extra.enabled);
        // Toggle turns the cord from off to on and swaps its renderer to the On material.
        Assert.True(cord.IsOn);
        Assert.Equal("On", cordRenderer.sharedMaterial.name);
        Assert.All(crystals, c => Assert.False(c.gameObject.activeSelf));
        Assert.Equal(0.7f, hx.Density);
        Assert.Equal(512, cached.ShadowMapResolution);
    }

    [Fact]
    public void G31_ObjectActionsSetMaterialsParticlesAndExplode()
    {
        var materialIndex = new GameObject("MaterialIndex").AddComponent<Index>();
        // Index 1 selects NewMaterials[1], which is Red, for every renderer.
        materialIndex.Value = 1;
        var screens = new[] { new GameObject("Screen0").AddComponent<MeshRenderer>(), new GameObject("Screen1").AddComponent<MeshRenderer>() };
        var sparks = new GameObject("Sparks");
        var spark = new GameObject("Spark").AddComponent<ParticleSystem>();
        spark.transform.parent = sparks.transform;
        var shelf = new GameObject("Shelf");
        var crate = new GameObject("Crate");
        crate.transform.parent = shelf.transform;
        var lid = new GameObject("Lid");
        lid.transform.parent = crate.transform;
        // Kinematic lid: after the explosion it is detached but is expected to stay at y = 0 while
        // the crate falls.
        lid.AddComponent<Rigidbody>().isKinematic = true;
        var trigger = Trigger("Break", go =>
        {
            var material = go.AddComponent<TA_SetMaterial>();
            material.MeshRenderersToChange = screens.ToList();
            material.UseIndexForMaterial = true;
            material.IndexUsedForMaterials = materialIndex;
            material.NewMaterials = new List<Material> { Mat("Blue"), Mat("Red") };
            var particles = go.AddComponent<TA_SetParticleSystemsInChildren>();
            particles.ParticleSystemParent = sparks;
            var explode = go.AddComponent<TA_ExplodeGameObject>();
            explode.ObjectsToExplode.Add(crate);
            go.AddComponent<TA_LookForObjectAndDisable>();
        });
        // The hall is created only after the setup frame, so disabling it relies on the search
        // made when the trigger fires.
        EngineHost.RunFrame();
        var hall = new GameObject("Hall");
        EngineHost.Build(() => hall.AddComponent<Loading_ConnectionHallManager>());

        trigger.Trigger();
        EngineHost.RunFrames(10);

        Assert.All(screens, s => Assert.StartsWith("Red", s.sharedMaterial.name));
        Assert.True(spark.isPlaying);
        // Exploding detaches the crate from the shelf and the lid from the crate.
        Assert.Null(crate.transform.parent);
        Assert.Null(lid.transform.parent);
        Assert.True(crate.transform.position.y < -0.1f);
        Assert.Equal(0, lid.transform.position.y);
        Assert.False(hall.activeSelf);
    }
}
