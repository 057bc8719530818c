/*
 * Builds small scenes from code to exercise shadow shrinking, light registries, animated and
 * photon lights, the cord, smooth movers and rotators, path travel and spawning, teleporters, the
 * look-at tracker, the rotatable and crystal light beams. Box, PointLight, Shrinkable, BeamPrefab
 * and Crystal are the shared builders. Each test places lights, blockers and targets at chosen
 * coordinates so that a straight line between two of them either passes through a collider or
 * clears it, then advances frames through EngineHost and asserts on transforms, registries and
 * component state. The timed expectations fit each frame advancing 0.02 seconds: for example, 25
 * frames make half a second.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class G41_G42_LightsMoversTests : GameTest
{
    /// <summary>
    /// Creates an object with a box collider of the given size at pos. With trigger true it is a
    /// trigger volume, used for zones, teleporters and the player trigger. With trigger false it is
    /// a solid blocker, used for the roofs and walls that cast shade or cut beams.
    /// </summary>
    static GameObject Box(string name, Vector3 pos, Vector3 size, bool trigger = false)
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The light gets a LightCollider beside it, and the registry test expects that pair to appear
    /// in LightCollider.AllStaticLights.
    /// </summary>
    static Light PointLight(Vector3 pos, float range)
    {
        Light light = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Light");
            go.transform.position = pos;
            light = go.AddComponent<Light>();
            light.range = range;
            go.AddComponent<LightCollider>();
        });
        return light;
    }

    /// <summary>
    /// A shrinkable is a Rigidbody plus ShadowShrink, with two half-unit box colliders at its own
    /// position: one for the light check and one as the shrink collider. Both are parented with
    /// their world position kept. The tests read localScale.x, which is 1 when lit and below 0.2
    /// when shaded, along with Rigidbody.isKinematic and LightCheckCollider.enabled.
    /// </summary>
    static ShadowShrink Shrinkable(Vector3 pos)
    {
        ShadowShrink shrink = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Shrinkable");
            go.transform.position = pos;
            go.AddComponent<Rigidbody>();
            shrink = go.AddComponent<ShadowShrink>();
            shrink.LightCheckCollider = Box("LightCheck", pos, Vector3.one * 0.5f).GetComponent<Collider>();
            shrink.LightCheckCollider.transform.SetParent(go.transform, true);
            shrink.ShrinkCollider = Box("Shrink", pos, Vector3.one * 0.5f).GetComponent<Collider>();
            shrink.ShrinkCollider.transform.SetParent(go.transform, true);
        });
        return shrink;
    }

    static void AddShadowFinder()
    {
        // ~0 sets every bit of the mask, so the finder's casts can hit objects on any layer.
        EngineHost.Build(() => new GameObject("ShadowFinder").AddComponent<ShadowFinder>().ObjectsToHitLayerMask = ~0);
    }

    // Issue 5 item 4: ShadowShrink.CheckIfInLight tested no light at all, so every shrinkable shrank.
    [Fact]
    public void G41_ShrinkableInLightKeepsItsSizeOneInShadowShrinks()
    {
        AddShadowFinder();
        PointLight(new Vector3(0, 4, 0), 10f);
        var lit = Shrinkable(new Vector3(0, 0, 0));
        var shaded = Shrinkable(new Vector3(6, 0, 0));
        // The light sits at (0,4,0). The line from it to the shaded shrinkable at (6,0,0) crosses
        // x=3 at height 2, the roof's centre. The lit one at the origin lies straight below the
        // light, clear of the roof's x span of 2 to 4.
        Box("Roof", new Vector3(3, 2, 0), new Vector3(2, 0.2f, 2));

        EngineHost.RunFrames(30);

        Assert.Equal(1f, lit.transform.localScale.x, 3);
        Assert.False(lit.GetComponent<Rigidbody>().isKinematic);
        Assert.True(shaded.transform.localScale.x < 0.2f, "shaded scale " + shaded.transform.localScale.x);
        Assert.True(shaded.GetComponent<Rigidbody>().isKinematic);
        // A shrunk shrinkable is expected to be kinematic and to have its light-check collider
        // turned off.
        Assert.False(shaded.LightCheckCollider.enabled);
    }

    [Fact]
    public void G41_ShrinkableGrowsBackWhenALightReachesIt()
    {
        AddShadowFinder();
        var shrink = Shrinkable(Vector3.zero);
        // With no light in the scene the shrinkable shrinks first. The light added next, at
        // (0,3,0) with range 10, must bring its scale back above 0.95 within 40 frames.
        EngineHost.RunFrames(30);
        Assert.True(shrink.transform.localScale.x < 0.2f);

        PointLight(new Vector3(0, 3, 0), 10f);
        EngineHost.RunFrames(40);

        Assert.True(shrink.transform.localScale.x > 0.95f, "scale " + shrink.transform.localScale.x);
    }

    [Fact]
    public void G41_ShrinkablesInsideTheZoneAreOffUntilThePlayerTriggerStaysInIt()
    {
        AddShadowFinder();
        var shrink = Shrinkable(Vector3.zero);
        // The trigger zone is 4 units wide around the origin, so the shrinkable lies inside it.
        EngineHost.Build(() => Box("Zone", Vector3.zero, Vector3.one * 4, true).AddComponent<TurnOffShadowShrinks_TriggerZone>());
        // A single frame is enough for the zone to deactivate the shrinkable it contains.
        EngineHost.RunFrame();
        Assert.False(shrink.gameObject.activeSelf);

        EngineHost.AddTag(LayerManager.PLAYER_TRIGGER_TAG);
        var player = Box("PlayerTrigger", new Vector3(1, 0, 0), Vector3.one * 0.5f, true);
        player.tag = LayerManager.PLAYER_TRIGGER_TAG;
        // Unity reports trigger contacts only when one collider of the pair has a Rigidbody.
        // Making it kinematic keeps the box where the test puts it.
        player.AddComponent<Rigidbody>().isKinematic = true;
        EngineHost.RunFrames(3);
        Assert.True(shrink.gameObject.activeSelf);

        // At x=20 the player trigger is outside the 4-unit zone, so the shrinkable is expected to
        // switch off again.
        player.transform.position = new Vector3(20, 0, 0);
        EngineHost.RunFrames(3);
        Assert.False(shrink.gameObject.activeSelf);
    }

    [Fact]
    public void G41_LightRegistryAndLightChecksFollowTheLights()
    {
        var staticLight = PointLight(new Vector3(0, 2, 0), 5f);
        Light spot = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Spot");
            go.transform.position = new Vector3(10, 5, 0);
            // LookRotation(Vector3.down) aims the spot's cone straight down from (10,5,0).
            go.transform.rotation = Quaternion.LookRotation(Vector3.down);
            spot = go.AddComponent<Light>();
            spot.type = LightType.Spot;
            spot.spotAngle = 40f;
            spot.range = 8f;
            // The assertions below expect this component to list the spot in AllDynamicLights and
            // to give it a BoxCollider whose z size follows the range.
            go.AddComponent<LightColliderDynamic>();
        });
        EngineHost.RunFrame();

        Assert.Contains(staticLight, LightCollider.AllStaticLights);
        Assert.Contains(spot, LightCollider.AllDynamicLights);
        // The point (10,0,0) lies 5 below the spot on its axis, inside range 8. The point (14,0,0)
        // is 4 across and 5 down, about 38.7 degrees off the axis, which is beyond the 20-degree
        // half angle of a 40-degree cone. The point (0,2,6) is 6 from the static light, past its
        // range of 5.
        Assert.True(LightChecker.CheckIfPointIsInLight(spot, new Vector3(10, 0, 0), ~0));
        Assert.False(LightChecker.CheckIfPointIsInLight(spot, new Vector3(14, 0, 0), ~0));
        Assert.False(LightChecker.CheckIfPointIsInLight(staticLight, new Vector3(0, 2, 6), ~0));
        var box = spot.GetComponent<BoxCollider>();
        Assert.Equal(8f, box.size.z, 3);

        // When the range changes at runtime, the box has followed it to 16 after 20 frames.
        spot.range = 16f;
        EngineHost.RunFrames(20);
        Assert.Equal(16f, box.size.z, 3);

        // Deactivating the object alone is expected to drop it from AllLights, with no frame run
        // in between.
        staticLight.gameObject.SetActive(false);
        Assert.DoesNotContain(staticLight, LightCollider.AllLights);
    }

    [Fact]
    public void G41_AnimatedLightFollowsItsCurvesAndPhotonLightRunsOut()
    {
        var go = new GameObject("Lamp");
        var light = go.AddComponent<Light>();
        light.intensity = 2f;
        var anim = go.AddComponent<AnimatedLight>();
        anim.Loop = false;
        // The curve runs from 0 at time 0 to 1 at time 1. The expectations fit it scaling the
        // starting intensity of 2. After 25 frames (0.5 s) it gives 0.5 × 2 = 1. After 65 frames,
        // past the curve's end with Loop off, it gives 1 × 2 = 2.
        anim.LightIntensity = AnimationCurve.Linear(0, 0, 1, 1);
        EngineHost.RunFrames(25);
        Assert.Equal(1f, light.intensity, 3);
        EngineHost.RunFrames(40);
        Assert.Equal(2f, light.intensity, 3);

        var photon = go.AddComponent<PhotonLightCollider>();
        photon.MyLight = light;
        // With an argument of -0.5, DecreaseLightIntensity is expected to return 0.5 and leave 2 −
        // 0.5 = 1.5 on the light. When intensity is already 0, it returns 0 and disables the
        // light.
        Assert.Equal(0.5f, photon.DecreaseLightIntensity(-0.5f), 3);
        Assert.Equal(1.5f, light.intensity, 3);
        light.intensity = 0f;
        Assert.Equal(0f, photon.DecreaseLightIntensity(-0.5f));
        Assert.False(light.enabled);
    }

    [Fact]
    public void G41_CordSwapsItsMaterialOnToggle()
    {
        var on = new Material(Shader.Find("Standard"));
        var off = new Material(Shader.Find("Standard"));
        MeshRenderer renderer = null;
        Cord cord = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Cord");
            renderer = go.AddComponent<MeshRenderer>();
            // The renderer starts on the off material. Seeing the on material after the first
            // frame therefore shows that StartOn was applied.
            renderer.sharedMaterial = off;
            cord = go.AddComponent<Cord>();
            cord.CordPartThatChangesMaterial = renderer;
            cord.OnMaterial = on;
            cord.OffMaterial = off;
            cord.StartOn = true;
        });
        EngineHost.RunFrame();
        Assert.True(cord.IsOn);
        Assert.Same(on, renderer.sharedMaterial);

        // Toggle takes effect at once; no frame runs before the checks.
        cord.Toggle();
        Assert.False(cord.IsOn);
        Assert.Same(off, renderer.sharedMaterial);
    }

    [Fact]
    public void G42_SmoothMoverReachesTheNewPositionAndCallsItsTrigger()
    {
        int fired = 0;
        SmoothObjectMover mover = null;
        EngineHost.Build(() =>
        {
            var a = new GameObject("A").transform;
            var b = new GameObject("B").transform;
            b.position = new Vector3(2, 0, 0);
            mover = new GameObject("Mover").AddComponent<SmoothObjectMover>();
            mover.Positions = new List<Transform> { a, b };
            mover.MaxSpeed = 4f;
            mover.Acceleration = 8f;
            mover.TriggerOnCompletion = true;
            // The completion trigger is a counter, so fired records how many times the mover calls
            // it.
            mover.TriggerToCall = TriggerScene.Counter("Done", () => fired++);
        });
        EngineHost.RunFrame();

        // SetNewIndex accepts 1 but refuses 2, which is one past the end of the two-entry list.
        Assert.True(mover.SetNewIndex(1));
        mover.StartMoving();
        EngineHost.RunFrames(10);
        // Starting from rest with acceleration 8, the mover should be strictly between its start
        // at x=0 and its target at x=2 after 10 frames.
        float midway = mover.transform.position.x;
        EngineHost.RunFrames(200);

        Assert.InRange(midway, 0.001f, 1.99f);
        Assert.Equal(2f, mover.transform.position.x, 3);
        // After 200 more frames it sits on x=2 and has called the trigger exactly once.
        Assert.Equal(1, fired);
        Assert.False(mover.SetNewIndex(2));
    }

    [Fact]
    public void G42_SmoothRotatorTurnsToTheNextRotation()
    {
        SmoothObjectRotator rotator = null;
        EngineHost.Build(() =>
        {
            var a = new GameObject("A").transform;
            var b = new GameObject("B").transform;
            b.rotation = Quaternion.Euler(0, 90, 0);
            rotator = new GameObject("Rotator").AddComponent<SmoothObjectRotator>();
            rotator.Rotations = new List<Transform> { a, b };
            rotator.MaxSpeed = 90f;
            rotator.Acceleration = 30f;
            rotator.AngleToTargetIsBelow = 30f;
        });
        EngineHost.RunFrame();
        // Issue 22, beside item 16: started towards the rotation it already had, the rotator's rotation became NaN for good.
        rotator.StartRotating();
        EngineHost.RunFrames(5);

        rotator.SetNewIndex(1);
        rotator.StartRotating();
        // At MaxSpeed 90 degrees a second, 600 frames (12 s) leave ample time to cover 90 degrees,
        // even after the five frames of the zero-angle start. The check allows less than 1 degree
        // of error.
        EngineHost.RunFrames(600);

        Assert.True(Quaternion.Angle(rotator.transform.rotation, Quaternion.Euler(0, 90, 0)) < 1f,
            "angle left " + Quaternion.Angle(rotator.transform.rotation, Quaternion.Euler(0, 90, 0)));
    }

    // Issue 22 item 16: the rotator kept speeding up past its MaxSpeed until it decelerated.
    [Fact]
    public void G42_SmoothRotatorTurnsNoFasterThanItsMaxSpeed()
    {
        SmoothObjectRotator rotator = null;
        EngineHost.Build(() =>
        {
            var b = new GameObject("B").transform;
            b.rotation = Quaternion.Euler(0, 90, 0);
            rotator = new GameObject("Rotator").AddComponent<SmoothObjectRotator>();
            rotator.Rotations = new List<Transform> { new GameObject("A").transform, b };
            rotator.MaxSpeed = 20f;
            rotator.Acceleration = 200f;
            // With Decelerate off, only the MaxSpeed cap limits the turn.
            rotator.Decelerate = false;
        });
        EngineHost.RunFrame();

        rotator.SetNewIndex(1);
        rotator.StartRotating();
        EngineHost.RunFrames(50);

        // Acceleration 200 reaches the 20 degrees-per-second cap within 0.1 s. After 50 frames (1
        // s) the yaw should therefore be between 15 and 20 degrees, far short of the 90-degree
        // target. A ramp without the cap would overshoot that band.
        Assert.InRange(rotator.transform.eulerAngles.y, 15f, 20f);
    }

    [Fact]
    public void G42_PathObjectTravelsThePathAndStopsAtItsEnd()
    {
        PathSystem path = null;
        PathObject traveller = null;
        EngineHost.Build(() =>
        {
            path = new GameObject("Path").AddComponent<PathSystem>();
            path.PathPoints = new List<Transform>();
            path.TangentPoints = new List<Transform>();
            // The two path points lie 4 apart on x, and the tangent points at x=3 and x=1 keep the
            // curve on the x axis.
            foreach (var p in new[] { Vector3.zero, new Vector3(4, 0, 0) })
            {
                var t = new GameObject("P").transform;
                t.position = p;
                path.PathPoints.Add(t);
            }
            foreach (var p in new[] { new Vector3(3, 0, 0), new Vector3(1, 0, 0) })
            {
                var t = new GameObject("T").transform;
                t.position = p;
                path.TangentPoints.Add(t);
            }
            // The distances are computed here, before the traveller is attached. The test later
            // counts DistancePoints.
            path.CalculatePathDistance();
            traveller = new GameObject("Traveller").AddComponent<PathObject>();
            traveller.PathSystem = path;
            traveller.Speed = 4f;
        });
        EngineHost.RunFrame();
        // InitializeInterpolation is called after the first frame and before any movement is
        // measured.
        traveller.InitializeInterpolation();
        EngineHost.RunFrames(10);
        float x = traveller.transform.position.x;
        // Issue 22 item 9: J stopped every path object in the player's game (and K sent them on at speed 10).
        Input.SetKey(KeyCode.J, true);
        EngineHost.RunFrame();
        Input.SetKey(KeyCode.J, false);
        EngineHost.RunFrames(100);

        // Issue 26 item 76: the path's last point was never sampled, so the traveller stopped short of it.
        Assert.Equal(11, path.DistancePoints.Count);
        // At speed 4 on a 4-unit path, 10 frames should move it partway, into the 0.1 to 3.5 band.
        Assert.InRange(x, 0.1f, 3.5f);
        Assert.Equal(4f, traveller.transform.position.x, 3);
        // At the end it faces along +x, the direction of the path.
        Assert.True(traveller.transform.forward.x > 0.9f);
    }

    [Fact]
    public void G42_SpawnerSendsObjectsDownItsPathAtItsInterval()
    {
        // The prefab carries a PathObject, so its spawned copies can be found with
        // FindObjectsOfType.
        var prefab = EngineHost.CreatePrefab("Traveller").AddComponent<PathObject>();
        PathSystem path = null;
        EngineHost.Build(() =>
        {
            path = new GameObject("Path").AddComponent<PathSystem>();
            var spawner = new GameObject("Spawner").AddComponent<PathObjectSpawner>();
            spawner.SpawnInterval = 0.5f;
            spawner.PathObjectToSpawn = prefab;
            spawner.PathSystemToUse = path;
        });

        // With a 0.5 s interval, 60 frames (1.2 s) are expected to produce exactly two spawns,
        // each bound to the spawner's path.
        EngineHost.RunFrames(60);

        var spawned = Object.FindObjectsOfType<PathObject>();
        Assert.Equal(2, spawned.Length);
        Assert.All(spawned, p => Assert.Same(path, p.PathSystem));
    }

    [Fact]
    public void G42_TeleporterSendsWhatEntersItToTheExitOnce()
    {
        Teleporter entry = null, exit = null;
        var particle = EngineHost.CreatePrefab("Particle");
        EngineHost.Build(() =>
        {
            // The exit has no ExitTeleporter of its own; it only receives.
            exit = Box("Exit", new Vector3(20, 0, 0), Vector3.one, true).AddComponent<Teleporter>();
            exit.ExitParticle = particle;
            entry = Box("Entry", Vector3.zero, Vector3.one * 2, true).AddComponent<Teleporter>();
            entry.ExitTeleporter = exit;
            entry.ExitParticle = particle;
        });
        // The body starts at z=-5, outside the 2-unit entry trigger. Its kinematic Rigidbody lets
        // trigger contacts be reported when the test moves it.
        var body = Box("Body", new Vector3(0, 0, -5), Vector3.one * 0.5f);
        body.AddComponent<Rigidbody>().isKinematic = true;
        EngineHost.RunFrames(2);

        // The point z=0.2 lies inside the entry trigger.
        body.transform.position = new Vector3(0, 0, 0.2f);
        EngineHost.RunFrames(3);

        // The body must land exactly on the exit's position, and exactly two objects named from
        // the particle prefab exist afterwards.
        Assert.Equal(new Vector3(20, 0, 0), body.transform.position);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Particle")));

        // Issue 33: a Flip180 exit turned the velocity, and the move behaviour turned it back on its next update.
        var player = PlayerWorld.Build(new Vector3(0, 1, 2), extra: _ =>
        {
            exit = Box("Flip exit", new Vector3(20, 1, 6), Vector3.one, true).AddComponent<Teleporter>();
            exit.ExitParticle = particle;
            exit.ExitSettings = Teleporter.TeleporterSettings.Flip180;
            entry = Box("Flip entry", new Vector3(0, 1, 6), Vector3.one * 2, true).AddComponent<Teleporter>();
            entry.ExitTeleporter = exit;
            entry.ExitParticle = particle;
        });
        PlayerWorld.Pad.SetAxis("MoveVertical", 1f);
        // The player walks forward until the teleport pushes its x past 10, or until 200 frames
        // pass. The flip exit is at x=20, so only a teleport can end the loop early.
        for (int i = 0; i < 200 && player.transform.position.x < 10; i++) EngineHost.RunFrame();
        PlayerWorld.Pad.SetAxis("MoveVertical", 0f);
        // The Flip180 exit leaves the player facing a yaw of 180.
        Assert.Equal(180f, player.transform.eulerAngles.y, 1);
        EngineHost.RunFrames(20);
        // Twenty more frames with no input must carry the player below z=6, the exit's z. This
        // shows the flipped velocity held.
        Assert.True(player.transform.position.z < 6, "z " + player.transform.position.z);
    }

    [Fact]
    public void G42_LookAtTrackerTurnsToItsTargetUnlessBlocked()
    {
        var target = Box("Target", new Vector3(5, 0, 0), Vector3.one);
        RotateLookAtTarget camera = null;
        EngineHost.Build(() =>
        {
            camera = new GameObject("Camera").AddComponent<RotateLookAtTarget>();
            camera.TargetTransform = target.transform;
            // The test gives each step only two frames, expecting the tracker to snap to its
            // target.
            camera.InstantTurnSpeed = true;
            camera.ObstructionLayers = ~0;
        });
        EngineHost.RunFrames(2);
        // A target at (5,0,0) seen from the origin means a forward of +x.
        Assert.True(Vector3.Angle(camera.transform.forward, Vector3.right) < 0.5f);

        target.transform.position = new Vector3(0, 0, 5);
        // The wall at z=2.5 stands between the camera at the origin and the target at (0,0,5). The
        // camera is expected to keep its old +x forward.
        Box("Wall", new Vector3(0, 0, 2.5f), new Vector3(2, 2, 0.2f));
        EngineHost.RunFrames(2);
        Assert.True(Vector3.Angle(camera.transform.forward, Vector3.right) < 0.5f);

        // The wall still lies on the line to (0,0,50), so the forward direction stays +x.
        target.transform.position = new Vector3(0, 0, 50);
        EngineHost.RunFrames(2);
        Assert.True(Vector3.Angle(camera.transform.forward, Vector3.right) < 0.5f);
    }

    [Fact]
    public void G42_RotatableTurnsAroundItsPivot()
    {
        var pivot = new GameObject("Pivot").transform;
        var board = new GameObject("Board");
        board.transform.position = new Vector3(1, 0, 0);
        var rotatable = board.AddComponent<RotatableObject>();
        // The pivot is at the origin and the board is 1 unit out along x.
        rotatable._tranToRotateAround = pivot;
        EngineHost.RunFrame();
        // After one frame, GrabPoint is expected to be a child of the board.
        Assert.Same(board.transform, rotatable.GrabPoint.parent);

        // Rotate(true) must keep the board at radius 1 around the pivot while moving it to
        // negative z.
        rotatable.Rotate(true);
        Assert.Equal(1f, board.transform.position.magnitude, 3);
        Assert.True(board.transform.position.z < 0f);
    }

    static GameObject BeamPrefab()
    {
        var beam = EngineHost.CreatePrefab("Beam");
        // Each child is parented to the beam root without keeping its world position, so it sits
        // at the root's local origin.
        GameObject Child(string name) { var c = new GameObject(name); c.transform.SetParent(beam.transform, false); return c; }
        var scaler = Child("Scaler");
        var tube = new GameObject("Tube");
        tube.transform.SetParent(scaler.transform, false);
        tube.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Beam"));
        tube.AddComponent<TubeLight>();
        var sound = Child("Sound");
        // The sound child carries a StudioEventEmitter and an FmodSetParameter. The beam test
        // expects the connector to place it at the beam's midpoint.
        sound.AddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/Beam/Hum";
        sound.AddComponent<FmodSetParameter>();
        var connector = beam.AddComponent<BeamConnector>();
        connector.Scaler = scaler.transform;
        connector.SoundEmitter = sound;
        connector.LightBall1 = Child("Ball1").transform;
        connector.LightBall2 = Child("Ball2").transform;
        connector.RoundedEndAnchor = Child("EndA").transform;
        connector.RoundedEndTarget = Child("EndB").transform;
        connector.EdgeHitParticlesPrefab = EngineHost.CreatePrefab("EdgeHit");
        connector.EdgeHitParticlesPrefab.AddComponent<ParticleSystem>();
        connector.LightParticlePrefab = EngineHost.CreatePrefab("BeamLight");
        connector.LightParticlePrefab.AddComponent<Light>();
        // Beams cast against the default raycast layers, so the walls the tests add can cut them.
        connector.LayersBeamCanHit = Physics.DefaultRaycastLayers;
        return beam;
    }

    static CrystalBall Crystal(string name, Vector3 pos, bool mother, GameObject beamPrefab)
    {
        // The crystal sits on a solid half-unit box. RespawnLayer is set by name, so each test
        // names layer 31 "PlatformRespawner" before building.
        var go = Box(name, pos, Vector3.one * 0.5f);
        var graphics = new GameObject("Graphics").transform;
        graphics.SetParent(go.transform, false);
        var crystal = go.AddComponent<CrystalBall>();
        crystal.IsMother = mother;
        crystal.RootTransform = go.transform;
        crystal.RespawnLayer = "PlatformRespawner";
        crystal.BallGraphics = graphics;
        crystal.LightBeamPrefab = beamPrefab;
        crystal.LightBeamRadius = 0.15f;
        return crystal;
    }

    [Fact]
    public void G41_BeamJoinsACrystalToItsMotherAndBreaksWhenBlocked()
    {
        CrystalBall mother = null, crystal = null;
        Variables door = null;
        PlayerWorld.Build(new Vector3(3f, 1f, 3f), extra: _ =>
        {
            EngineHost.SetLayerName(31, "PlatformRespawner");
            var beamPrefab = BeamPrefab();
            mother = Crystal("Mother", new Vector3(0, 1, 0), true, beamPrefab);
            crystal = Crystal("Crystal", new Vector3(0, 1, 6), false, beamPrefab);
            door = new GameObject("Door").AddComponent<Variables>();
            var pass = door.gameObject.AddComponent<LM_Pass_OnOff>();
            var toggle = crystal.gameObject.AddComponent<LM_Toggle_LightBeam>();
            toggle.CrystalBall = crystal;
            // The toggle on the crystal drives the door's LM_Pass_OnOff. The door's Bool is then
            // expected to follow whether the crystal is powered.
            toggle.MechanicsToToggle = new HashSet<Togglable> { pass };
        });

        var beam = Assert.Single(BeamConnector.AllBeams);
        Assert.True(crystal.Active);
        Assert.Contains(mother, crystal.PoweredBy);
        // The mother is at (0,1,0) and the crystal at (0,1,6), so the beam is 6 long and its
        // emitter sits at the midpoint (0,1,3).
        Assert.Equal(6f, beam.Length, 3);
        Assert.True(door.Bool);
        Assert.True(Vector3.Distance(new Vector3(0, 1, 3), beam.SoundEmitter.transform.position) < 0.01f);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));

        // Issue 22 item 3: a shrinkable that a beam's casts passed over kept ignoring raycasts, so one in the beam
        // grew back in the light.
        var beside = Shrinkable(new Vector3(0.5f, 0.25f, 3));
        var inBeam = Shrinkable(new Vector3(0, 1, 2));
        Object.DestroyImmediate(inBeam.GetComponent<Rigidbody>());
        EngineHost.RunFrames(30);
        // Layer 0 is the default layer, so the beside shrinkable's shrink collider was expected to
        // end on its ordinary layer.
        Assert.Equal(0, beside.ShrinkCollider.gameObject.layer);
        Assert.True(inBeam.transform.localScale.x < 0.2f, "in beam " + inBeam.transform.localScale.x);

        // The wall at z=4.5 spans x from -1 to 1 and crosses the beam line. Within three frames
        // the beam is gone, the crystal is inactive and the door is off.
        Box("Wall", new Vector3(0, 1, 4.5f), new Vector3(2, 2, 0.2f));
        EngineHost.RunFrames(3);
        Assert.Empty(BeamConnector.AllBeams);
        Assert.False(crystal.Active);
        Assert.False(door.Bool);
    }

    // Issue 22 item 4: a disabled crystal stayed a possible connection of the others, so power went on through it.
    [Fact]
    public void G41_PowerStopsAtADisabledCrystal()
    {
        CrystalBall relay = null, last = null;
        PlayerWorld.Build(new Vector3(-3f, 1f, -3f), extra: _ =>
        {
            EngineHost.SetLayerName(31, "PlatformRespawner");
            var beamPrefab = BeamPrefab();
            Crystal("Mother", new Vector3(0, 1, 0), true, beamPrefab);
            relay = Crystal("Relay", new Vector3(0, 1, 6), false, beamPrefab);
            Crystal("Crystal", new Vector3(6, 1, 6), false, beamPrefab);
            last = Crystal("Last", new Vector3(12, 1, 6), false, beamPrefab);
            // The wall spans x 2 to 8 at z=3. The lines from the mother at (0,1,0) to Crystal at
            // (6,1,6) and to Last at (12,1,6) cross z=3 at x 3 and x 6, inside the wall. The line
            // to Relay stays at x 0. Power must therefore run mother → relay → crystal → last,
            // which gives three beams.
            Box("Wall", new Vector3(5, 1, 3), new Vector3(6, 2, 0.2f));
        });
        Assert.Equal(3, BeamConnector.AllBeams.Count);
        Assert.True(last.Active);

        // With the relay off, no remaining pair has a clear line that reaches the mother, so every
        // beam goes and Last loses power.
        relay.gameObject.SetActive(false);
        EngineHost.RunFrames(3);
        Assert.Empty(BeamConnector.AllBeams);
        Assert.False(last.Active);
    }

    // Issue 22 item 8: the sun was cast from where its object stands, not along its direction, so a roof gave no shade.
    [Fact]
    public void G41_ShrinkableUnderARoofShrinksInTheSun()
    {
        AddShadowFinder();
        EngineHost.Build(() =>
        {
            var sun = new GameObject("Sun");
            // The directional light points straight down. The roof at (6,2,0) therefore covers
            // (6,0,0) but not (-6,0,0).
            sun.transform.rotation = Quaternion.LookRotation(Vector3.down);
            sun.AddComponent<Light>().type = LightType.Directional;
            sun.AddComponent<LightCollider>();
        });
        var lit = Shrinkable(new Vector3(-6, 0, 0));
        var shaded = Shrinkable(new Vector3(6, 0, 0));
        Box("Roof", new Vector3(6, 2, 0), new Vector3(2, 0.2f, 2));

        EngineHost.RunFrames(30);

        Assert.Equal(1f, lit.transform.localScale.x, 3);
        Assert.True(shaded.transform.localScale.x < 0.2f, "shaded scale " + shaded.transform.localScale.x);
    }
}
