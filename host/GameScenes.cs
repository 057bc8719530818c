/*
 * Builds the game's scenes in code for EngineHost. Setup points the engine's folders at the
 * repository and the persistent path, registers layer and tag names, sets the build scene list,
 * registers one builder method per scene and can connect XR devices. Each builder creates plain
 * GameObjects and fills the inspector fields of the game's components through small helpers
 * (Child, UIObject, MakeButton and the rest). The player rig, which carries the menu prefab, is
 * made in the intro scene, and the title, level and credits builders add only their own objects.
 * Setup must run before any builder, because the rig reads layer values that Setup caches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FullInspector;
using PDTAAFork.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;

// The Unity player's part: the folders, the build's scene list and the scenes' contents (the game's own
// classes with the inspector values their code reads). Used by the program and by the tests.
public static class GameScenes
{
    /// <summary>
    /// The puzzle levels in play order. Setup puts them at build indices 2 to 5 and registers
    /// BuildLevelScene for each, the intro scene hands the same list to Loading_RootManager, and
    /// BuildLevelScene treats the last entry as the final level.
    /// </summary>
    public static readonly string[] Levels =
    {
        "PuzzleSequence_01_Awakening",
        "PuzzleSequence_02_FirstLight",
        "PuzzleSequence_03_TooSenseToGates",
        "PuzzleSequence_04_BehindTheWalls",
    };
    public static string IntroScene => BuildManager.START_SCREEN;
    public static string TitleScene => BuildManager.TITLE_SCREEN;
    /// <summary>
    /// Found once by Setup through FindRepoRoot; the StreamingAssets and Resources paths are built
    /// from it.
    /// </summary>
    public static string RepoRoot { get; private set; }
    // The folder "the game" sits in: StereoFix's files go here (Application.dataPath/..).
    public static string GameFolder { get; private set; }

    /// <summary>
    /// Cached by Setup after the layer names are registered and read by PlayerRig. Static ints
    /// start at 0, so a rig built before Setup would sit on layer 0 with an empty walkable mask.
    /// </summary>
    static int _playerLayer, _walkableMask;

    /// <summary>
    /// The order of steps matters: folders first, then layer and tag names, then the cached layer
    /// values that depend on those names, then the build list and the builders for its scenes.
    /// </summary>
    public static void Setup(string persistentDataPath, bool xr = false)
    {
        RepoRoot = FindRepoRoot();
        // Made absolute so every path derived from it below stays valid if the current directory
        // changes.
        persistentDataPath = Path.GetFullPath(persistentDataPath);
        Directory.CreateDirectory(persistentDataPath);
        EngineHost.PersistentDataPath = persistentDataPath;
        EngineHost.StreamingAssetsPath = Path.Combine(RepoRoot, "001_part", "StreamingAssets");
        EngineHost.ResourcesPath = Path.Combine(RepoRoot, "001_part", "Resources");
        GameFolder = Path.Combine(persistentDataPath, "Game");
        EngineHost.DataPath = Path.Combine(GameFolder, "Lightmatter_Data");
        // CreateDirectory also creates every missing parent, so this line creates GameFolder as
        // well.
        Directory.CreateDirectory(EngineHost.DataPath);

        string[] layers =
        {
            LayerManager.DEFAULT_NOSHADOW_LAYER, LayerManager.PLAYER_TRIGGER_LAYER, LayerManager.TRIGGER_LAYER,
            LayerManager.KILLZONE_LAYER, LayerManager.CHECKPOINT_LAYER, LayerManager.LIGHT_COLLIDER_LAYER,
            LayerManager.PHOTON_CONNECTOR_CRYSTAL_BALL_LAYER, LayerManager.ZONE_WHERE_OBJECTS_CANT_BE_PLACED_LAYERMASK,
            "Player", "VaultEdge", "ShrinkLayer",
        };
        // Unity reserves layers 0 to 7 for built-in layers, so the eleven names fill user layers 8
        // to 18 in array order; e.g. "Player", the ninth entry, lands on layer 16.
        for (int i = 0; i < layers.Length; i++) EngineHost.SetLayerName(8 + i, layers[i]);
        foreach (var tag in new[] { LayerManager.PLAYER_TAG, LayerManager.PLAYER_TRIGGER_TAG, LayerManager.KILLZONE_TAG,
                                    LayerManager.CHECKPOINT_TAG, LayerManager.TITLE_LOGO_TAG, LayerManager.GLOBAL_SECTR_MANAGER })
            EngineHost.AddTag(tag);
        // These lookups resolve only after the names above are set; NameToLayer returns -1 for a
        // name it does not know.
        _playerLayer = LayerMask.NameToLayer("Player");
        // Walkable ground for ShadowFinder is the default layer plus its no-shadow variant.
        _walkableMask = LayerMask.GetMask(LayerManager.DEFAULT_LAYER, LayerManager.DEFAULT_NOSHADOW_LAYER);

        // Resulting build indices: 0 intro, 1 title, 2 to 5 the four levels, 6 the end credits.
        var scenes = new List<string> { IntroScene, TitleScene };
        scenes.AddRange(Levels);
        scenes.Add(BuildManager.END_CREDITS);
        EngineHost.SetBuildScenes(scenes.ToArray());

        // Each builder receives the Scene being loaded; all four levels share one builder, which
        // tells them apart by scene.name.
        EngineHost.RegisterSceneBuilder(IntroScene, BuildIntroScene);
        EngineHost.RegisterSceneBuilder(TitleScene, BuildTitleScene);
        foreach (var level in Levels) EngineHost.RegisterSceneBuilder(level, BuildLevelScene);
        EngineHost.RegisterSceneBuilder(BuildManager.END_CREDITS, BuildEndCreditsScene);

        // The XR nodes get fixed poses: the head 1.7 m up, both hands 1.2 m up, 0.3 m forward and
        // 0.2 m to either side.
        if (xr)
        {
            XRStandIn.Enable(true);
            XRStandIn.ConnectHead();
            XRStandIn.ConnectWand(XRNode.LeftHand);
            XRStandIn.ConnectWand(XRNode.RightHand);
            XRStandIn.SetNode(XRNode.Head, new Vector3(0f, 1.7f, 0f), Quaternion.identity);
            XRStandIn.SetNode(XRNode.LeftHand, new Vector3(-0.2f, 1.2f, 0.3f), Quaternion.identity);
            XRStandIn.SetNode(XRNode.RightHand, new Vector3(0.2f, 1.2f, 0.3f), Quaternion.identity);
        }
    }

    static string FindRepoRoot()
    {
        // A folder counts as the root when it contains 001_part/Resources; a null candidate, such
        // as absent metadata, is rejected without touching the disk.
        bool IsRoot(string d) => d != null && Directory.Exists(Path.Combine(d, "001_part", "Resources"));
        // The first choice is an assembly metadata entry with the key "RepoRoot"; if it is absent
        // or points elsewhere, the search walks up the directory tree instead.
        var meta = typeof(GameScenes).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == "RepoRoot")?.Value;
        if (IsRoot(meta)) return meta;
        // Walks from the application's base directory up to the drive root, then does the same
        // from the current directory; the first match wins.
        foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (IsRoot(d.FullName)) return d.FullName;
        // Reached only when neither the metadata nor any ancestor of the two start folders holds
        // the Resources folder.
        throw new DirectoryNotFoundException("001_part/Resources not found above " + AppContext.BaseDirectory);
    }

    // ---------------------------------------------------------------- scenes

    // Build index 0: the player rig and the managers that live through the whole run, the intro screen.
    public static void BuildIntroScene(Scene scene)
    {
        // The floor's top is at y 0; the rig placed at y 1 has its 1.8 m capsule, centred on the
        // pivot, ending 0.1 m above it.
        Floor("Floor", Vector3.zero, 20f);
        // BuildPlayerRig finishes the rig, Awake included, before the rest of this scene is
        // created.
        BuildPlayerRig(new Vector3(0f, 1f, 0f));

        var root = new GameObject("Loading_RootManager");
        var loading = root.AddComponent<Loading_RootManager>();
        // The build type and the level list are the only fields of Loading_RootManager set here.
        loading.CurrentBuildType = GameSaveManager.BuildType.Full;
        loading.ReadOnlyScenes_Full = new List<string>(Levels);

        var introGo = new GameObject("IntroScreen");
        var intro = introGo.AddComponent<IntroScreenManager>();
        // GetComponent returns whatever Camera the object holds once IntroScreenManager is added;
        // this method adds none itself.
        intro.Cam = introGo.GetComponent<Camera>();
        intro.ShadowDeathParticles = Child(introGo, "ShadowDeathParticles").AddComponent<ParticleSystem>();

        // The intro screen's canvas: its button hands over to Steam sign-in and the title scene.
        var canvas = UIObject("IntroCanvas", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        // The canvas has no earlier button, so MakeButton leaves this one at the canvas origin.
        MakeButton("PlayTheGame", canvas.transform, intro, nameof(IntroScreenManager.PlayTheGame));
    }

    // Build index 1: the title screen.
    public static void BuildTitleScene(Scene scene)
    {
        // Same floor as the intro scene; moving the player to y 0.9 below puts the bottom of his
        // capsule, 0.9 m under the pivot, exactly on its top at y 0.
        Floor("Floor", Vector3.zero, 20f);
        // the title screen shows the player standing at its spot, not where he left a level (a level's hall measures his distance on its first frame)
        if (Player_Manager.Instance != null) Player_Manager.Instance.transform.position = new Vector3(0f, 0.9f, 0f);
        new GameObject("TitleScreenManager").AddComponent<TitleScreenManager>();
    }

    // Every level of the sequence: a lit floor, the anchor the player is placed at, with its checkpoint, and ahead of it,
    // farther than the hall's BeginLoadingNextSceneDistance, the level's end: the connection hall to the next level
    // (in level 3 behind the F2T gate), or in the last level a trigger that loads the credits.
    public static void BuildLevelScene(Scene scene)
    {
        // A 50 m floor centred at z 10 covers z -15 to 35, which spans the anchor (z -5), the gate
        // (z 15) and the level's end (z 25).
        Floor("Floor", new Vector3(0f, 0f, 10f), 50f);
        // the scene's save manager; its list of the savables' containers is left empty (nothing here is reloaded on a respawn)
        new GameObject("SaveManager").AddComponent<SaveManager>().MySaveDataContainers = new List<SaveStateContainer>();

        // One shadowless light 8 m above the origin with a 40 m range; PointLight also gives it a
        // LightCollider.
        PointLight(new GameObject("Light"), new Vector3(0f, 8f, 0f), 40f);

        var anchor = new GameObject("Loading_ConnectionHallAnchor");
        // The anchor stands 5 m behind the origin, and its checkpoint child sits at the same spot.
        anchor.transform.position = new Vector3(0f, 1f, -5f);
        anchor.AddComponent<Loading_ConnectionHallAnchor>().MyParticleSpawnerBoxes = new List<ParticleSpawnerBox>();
        MakeCheckpoint(anchor);

        // The end lies 30 m ahead of the anchor, from z -5 to z 25.
        var end = new Vector3(0f, 1f, 25f);
        // Only the last entry of Levels takes this branch and returns early, so the final level
        // has neither gate nor connection hall.
        if (scene.name == Levels[Levels.Length - 1])
        {
            PlayerTriggerBox("LoadCredits", null, end).AddComponent<TA_LoadCredits>();
            return;
        }
        // A substring match: any level whose name contains F2TManager.F2T_END_LEVEL gets the gate,
        // 10 m before the hall.
        if (scene.name.Contains(F2TManager.F2T_END_LEVEL)) BuildF2TGate(new Vector3(0f, 0f, 15f));
        BuildConnectionHall(end);
    }

    /// <summary>
    /// Positions by local position, so under a parent, as in the hall, the offset is relative to
    /// that parent.
    /// </summary>
    static void PointLight(GameObject go, Vector3 localPosition, float range)
    {
        go.transform.localPosition = localPosition;
        var light = go.AddComponent<Light>();
        light.type = LightType.Point;
        light.range = range;
        light.shadows = LightShadows.None;
        go.AddComponent<LightCollider>();
    }

    /// <summary>
    /// The checkpoint is a child of parent: a 3 m trigger cube on the checkpoint layer and tag,
    /// with an empty list of conditions rather than null.
    /// </summary>
    static Checkpoint MakeCheckpoint(GameObject parent)
    {
        var cp = Child(parent, "Checkpoint");
        cp.tag = LayerManager.CHECKPOINT_TAG;
        cp.layer = LayerMask.NameToLayer(LayerManager.CHECKPOINT_LAYER);
        var box = cp.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3f, 3f, 3f);
        var checkpoint = cp.AddComponent<Checkpoint>();
        checkpoint.SpecificConditions = new List<SaveCondition_Base>();
        return checkpoint;
    }

    // The connection hall: its entry checkpoint at its root, the doors' trigger calls and the exit door's animator, a floor
    // of its own (it carries the player over to the next level's anchor), and inside it the trigger that activates the next level.
    static void BuildConnectionHall(Vector3 position)
    {
        // The hall root stands at the level's end; every child offset below is relative to it.
        var go = new GameObject("Loading_ConnectionHall");
        go.transform.position = position;
        var hall = go.AddComponent<Loading_ConnectionHallManager>();
        // The hall's own checkpoint sits at its root, 30 m ahead of the anchor's.
        hall.Checkpoint = MakeCheckpoint(go);
        hall.OpenEntryDoorTriggerCall = Child(go, "OpenEntryDoor").AddComponent<TriggerCall>();
        // The exit door is 8 m into the hall, z 33 for a hall at z 25; its Animator and its
        // TriggerCall share this one object.
        var exit = Child(go, "ExitDoor", new Vector3(0f, 0f, 8f));
        hall.ExitDoorAnimator = exit.AddComponent<Animator>();
        hall.OpenExitDoorTriggerCall = exit.AddComponent<TriggerCall>();
        // With the hall at y 1 this 1 m thick box has its centre at y -0.5 and its top at y 0,
        // level with the level floor, and it spans world z 23 to 35.
        Child(go, "HallFloor", new Vector3(0f, -1.5f, 4f)).AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 12f);
        PointLight(Child(go, "HallLight"), new Vector3(0f, 3f, 4f), 10f);
        // 4 m into the hall, between the two doors; since PlayerTriggerBox makes one-shot
        // triggers, walking through calls InitializeActivationOfNextScene once.
        var activate = PlayerTriggerBox("ActivateNextScene", go, new Vector3(0f, 0f, 4f)).AddComponent<TA_UnityEvent>();
        activate.MyEvent = new UnityEngine.Events.UnityEvent();
        activate.MyEvent.AddPersistentListener(hall, nameof(Loading_ConnectionHallManager.InitializeActivationOfNextScene));
    }

    // Level 3's F2T gate: a solid wall with the unlock text, taken away by the trigger F2TManager calls once the purchase is confirmed.
    static void BuildF2TGate(Vector3 position)
    {
        var go = new GameObject("F2TGate");
        go.transform.position = position;
        var f2t = go.AddComponent<F2TManager>();
        // A 4 m tall gate centred 2 m up spans y 0 to 4, and its 50 m width matches the level
        // floor from x -25 to 25.
        var gate = Child(go, "Gate", new Vector3(0f, 2f, 0f));
        gate.AddComponent<BoxCollider>().size = new Vector3(50f, 4f, 0.5f);
        // The text sits 0.3 m toward -z, the anchor's side, just in front of the 0.5 m wall's face
        // at -0.25.
        f2t.UnlockText = Child(gate, "UnlockText", new Vector3(0f, 0f, -0.3f)).AddComponent<TextMeshPro>();
        var open = Child(go, "OpenGate");
        // Deactivating the gate also hides its child UnlockText, so both the wall and the text go
        // with it.
        open.AddComponent<TA_SetGameObjects>().ObjectsToDeactivate.Add(gate);
        f2t.TriggerToCallWhenPurchaseConfirmed = open.AddComponent<TriggerCall>();
    }

    // A trigger box whose actions run once, when the player walks in.
    static GameObject PlayerTriggerBox(string name, GameObject parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.layer = LayerMask.NameToLayer(LayerManager.TRIGGER_LAYER);
        // Parented without keeping world position, so localPosition is relative to the parent;
        // with a null parent it is a world position.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // 4 m wide, 3 m high and 1 m deep; at y 1, where both callers place it, it spans y -0.5 to
        // 2.5.
        box.size = new Vector3(4f, 3f, 1f);
        var trigger = go.AddComponent<TriggerCollider>();
        trigger.UseTag = true;
        // With UseTag on, only objects carrying the player tag set off the trigger.
        trigger.Tag = LayerManager.PLAYER_TAG;
        trigger.OneShot = true;
        return go;
    }

    public static void BuildEndCreditsScene(Scene scene)
    {
        var go = new GameObject("EndCredits");
        var credits = go.AddComponent<EndCredits>();
        // The Animator for the scrolling credits sits on the same object as EndCredits.
        credits.ScrollingCredits = go.AddComponent<Animator>();
        var canvas = UIObject("CreditsCanvas", go.transform, typeof(Canvas));
        credits.QuitPrompt = UIObject("QuitPrompt", canvas.transform, typeof(Text)).GetComponent<Text>();
        credits.QuitBar = UIObject("QuitBar", canvas.transform, typeof(Image)).GetComponent<Image>();
        var after = Child(go, "AfterCredits");
        var toTitle = after.AddComponent<TA_LoadTitleScreen>();
        credits.TriggerToCallAfterCreditsHaveEnded = after.AddComponent<TriggerCall>();
        // The TriggerCall's action list holds only TA_LoadTitleScreen, so firing it loads the
        // title screen.
        credits.TriggerToCallAfterCreditsHaveEnded.TriggerActions = new List<TriggerAction> { toTitle };
    }

    // ---------------------------------------------------------------- player rig

    // The player rig with the managers it carries and the menu prefab it spawns. Builds like a scene load
    // (Awake after every field is set), so it can also be called from a test outside a scene builder.
    public static GameObject BuildPlayerRig(Vector3 position)
    {
        GameObject player = null;
        // player is assigned inside the callback, so it is non-null only once EngineHost.Build has
        // run it.
        EngineHost.Build(() => player = PlayerRig(position));
        return player;
    }

    /// <summary>
    /// Needs Setup first: the rig's layer and the ShadowFinder masks come from the names Setup
    /// registered and the values it cached.
    /// </summary>
    static GameObject PlayerRig(Vector3 position)
    {
        var player = new GameObject("Player_POV");
        player.tag = LayerManager.PLAYER_TAG;
        player.layer = _playerLayer;
        player.transform.position = position;
        var body = player.AddComponent<Rigidbody>();
        body.useGravity = false;            // the game applies its own gravity (Player_Behavior_StandardGravity)
        // Frozen rotation keeps physics from tipping the upright capsule.
        body.constraints = RigidbodyConstraints.FreezeRotation;
        var capsule = player.AddComponent<CapsuleCollider>();
        // At 1.8 m tall with a 0.3 m radius, the capsule reaches 0.9 m above and below the pivot.
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        // the player's save data container comes with the prefab, made in the editor
        var container = player.AddComponent<SaveStateContainer>();
        container.InitializeSaveDataContainer(player.AddComponent<Savable_Player>());
        // The player's states, as on the prefab ([RequireComponent] alone would take StandardWithoutJumping for Standard).
        foreach (var state in new[] { typeof(Player_State_Airborne), typeof(Player_State_CarryingObject), typeof(Player_State_Vaulting),
                     typeof(Player_State_Respawn), typeof(Player_State_ShadowSinking), typeof(Player_State_NoClip), typeof(Player_State_StopAndLook),
                     typeof(Player_State_Standard), typeof(Player_State_Useless), typeof(Player_State_Falling), typeof(Player_State_CameraNudging),
                     typeof(Player_State_StandardWithoutJumping), typeof(Player_State_EnvironmentalStorytelling) })
            player.AddComponent(state);
        // Added after every state component, so those are already on the object when
        // Player_Manager is added.
        var manager = player.AddComponent<Player_Manager>();

        // Each settings object is wrapped by Shared in its own new SharedInstance asset, since the
        // manager's default settings fields hold such assets.
        manager.DefaultMovementSettings = Shared(new Player_Settings_Movement
        {
            // walking speeds per direction (8/4/4 m/s): the single 30 m/s default makes the no-input drag overshoot
            SeparateDirectionSpeedsGrounded = true,
            SeparateDirectionSpeedsAirborne = true,
            SinkMultiplierCurve = Curve(0f, 0f, 1f, 1f),
            SpeedMultiplierCurve = Curve(0f, 1f, 1f, 0f),
            LookMultiplierCurve = Curve(0f, 1f, 1f, 0.2f),
        });
        // JumpHeightOverTime is flat at 0 and JumpDistanceOverTime rises linearly from 0 to 1; the
        // other two jump curves are flat at 1.
        manager.DefaultJumpSettings = Shared(new Player_Settings_Jump
        {
            JumpHeightOverTime = Curve(0f, 0f, 1f, 0f),
            JumpMaxOverDistance = Curve(0f, 1f, 1f, 1f),
            JumpDistanceOverTime = Curve(0f, 0f, 1f, 1f),
            SpeedDependantOnDistance = Curve(0f, 1f, 1f, 1f),
        });
        // Opaque and fully transparent black: the three fades below take 0.5 s from clear to black
        // for shadow sinking and killzones, and from black back to clear on respawn.
        var black = new Color(0f, 0f, 0f, 1f);
        var clear = new Color(0f, 0f, 0f, 0f);
        // The sphere-cast ignore mask holds the player's own layer, the trigger, killzone,
        // checkpoint and light-collider layers, and Ignore Raycast.
        manager.DefaultAdvancedSettings = Shared(new Player_Settings_Advanced
        {
            ShadowSinkFadeOutSettings = new ScreenFade.Settings { Duration = 0.5f, StartColor = clear, EndColor = black },
            KillzoneFadeOutSettings = new ScreenFade.Settings { Duration = 0.5f, StartColor = clear, EndColor = black },
            RespawnFadeInSettings = new ScreenFade.Settings { Duration = 0.5f, StartColor = black, EndColor = clear },
            ForwardSphereCastIgnoreMask = LayerMask.GetMask("Player", LayerManager.PLAYER_TRIGGER_LAYER, LayerManager.TRIGGER_LAYER,
                LayerManager.KILLZONE_LAYER, LayerManager.CHECKPOINT_LAYER, LayerManager.LIGHT_COLLIDER_LAYER, "Ignore Raycast"),
        });
        // The look settings keep their default values.
        manager.DefaultLookSettings = Shared(new Player_Settings_Look());
        // GetUninitializedObject makes the object without running any constructor or field
        // initializer, so every field of it holds its default value.
        manager.DefaultStandardFunctionalitySettings = Shared(new Player_Settings_StandardFunctionality
        {
            // a reference the inspector serializes; the state builds its own element of this type
            MoveToUse = (Player_Behavior_StandardMove)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Player_Behavior_StandardMove)),
        });
        // The menu is built as a prefab for the manager to spawn, not as a live child of the rig.
        manager.MenuManagerToSpawn = BuildMenuPrefab();

        // Camera under the animated camera root.
        var cameraRoot = Child(player, "CameraRoot", new Vector3(0f, 0.7f, 0f));
        var animator = cameraRoot.AddComponent<Animator>();
        // The forwarder is attached as a state behaviour, so state entries and exits on this
        // Animator reach MecanimEvents.
        animator.AddBehaviour(ScriptableObject.CreateInstance<MecanimEventsForwarder>());
        var camGo = Child(cameraRoot, "MainCamera");
        // The "MainCamera" tag is the one Camera.main looks up.
        camGo.tag = "MainCamera";
        camGo.AddComponent<Camera>();
        camGo.AddComponent<HxVolumetricCamera>();
        camGo.AddComponent<SSR>();
        camGo.AddComponent<ToonEdgeDetection>();
        camGo.AddComponent<ShadowDeathEffect>();
        camGo.AddComponent<ThreeEyedGames.DecaliciousRenderer>();
        camGo.AddComponent<PostProcessLayer>();
        var volume = camGo.AddComponent<PostProcessVolume>();
        volume.isGlobal = true;
        // A new profile holding only Bloom settings; the volume is global, so it applies wherever
        // the camera is.
        volume.sharedProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
        volume.sharedProfile.AddSettings<Bloom>();
        camGo.AddComponent<TemporalReprojection>();
        camGo.AddComponent<AdaptiveSharpness>();
        camGo.AddComponent<ContrastBrightnessGammaCorrection>();
        camGo.AddComponent<GlowController>();
        // The hand position is 0.9 m ahead of the camera and 0.2 m below it.
        manager.HandPosition = Child(camGo, "HandPosition", new Vector3(0f, -0.2f, 0.9f)).transform;

        // 0.85 m below the pivot, which is 5 cm above the bottom of the body capsule.
        var shadowFinder = Child(player, "ShadowFinder", new Vector3(0f, -0.85f, 0f)).AddComponent<ShadowFinder>();
        shadowFinder.WalkableLayers = _walkableMask;
        // Objects are tested only against the default layer, while walkable ground also takes in
        // the no-shadow layer.
        shadowFinder.ObjectsToHitLayerMask = LayerMask.GetMask(LayerManager.DEFAULT_LAYER);

        var trigger = Child(player, "PlayerTrigger");
        trigger.AddComponent<PlayerTriggerManager>();
        // Fetched rather than added: the next lines need a CapsuleCollider to be on this object
        // once PlayerTriggerManager has been added.
        var triggerCapsule = trigger.GetComponent<CapsuleCollider>();
        triggerCapsule.isTrigger = true;
        triggerCapsule.height = 1.8f;
        // The same height as the body capsule, with a 0.35 m radius, 5 cm wider.
        triggerCapsule.radius = 0.35f;

        // The managers that travel with the player (DontDestroyOnLoad through it).
        Child(player, "SteamManager").AddComponent<SteamManager>();
        Child(player, "SteamAchievementManager").AddComponent<SteamAchievementManager>();
        Child(player, "InputAccessor").AddComponent<InputAccessor>();
        // player 0's keyboard maps, one per layout the controls menu offers (QWERTY, AZERTY, DVORAK): the walking keys
        // (forward, back, left, right) and interact by layout (on the key QWERTY's E sits on), the other keys the same in each
        var walkKeys = new[] { new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D }, new[] { KeyCode.Z, KeyCode.S, KeyCode.Q, KeyCode.D }, new[] { KeyCode.Comma, KeyCode.O, KeyCode.A, KeyCode.E } };
        // Interact per layout, in the same order as walkKeys: E, E and Period.
        var interactKeys = new[] { KeyCode.E, KeyCode.E, KeyCode.Period };
        // Layout indices 0 to 2 pick the row of walkKeys and interactKeys; forward and back drive
        // MoveVertical and left and right MoveHorizontal, with -1 on back and left. E.g. layout 1
        // binds Z forward, S back, Q left, D right and E to Interact.
        for (int layout = 0; layout < 3; layout++)
            Rewired.ReInput.players.GetPlayer(0).controllers.maps.AddMap(new Rewired.ControllerMap(Rewired.ControllerType.Keyboard, 0, 0, layout)
                .Bind(walkKeys[layout][0], "MoveVertical").Bind(walkKeys[layout][1], "MoveVertical", -1f)
                .Bind(walkKeys[layout][2], "MoveHorizontal", -1f).Bind(walkKeys[layout][3], "MoveHorizontal")
                .Bind(KeyCode.Space, "Jump").Bind(interactKeys[layout], "Interact").Bind(KeyCode.Escape, "MenuButton").Bind(KeyCode.Backspace, "MenuBackButton"));
        Child(player, "PlayerFadeInManager").AddComponent<PlayerFadeInManager>();
        Child(player, "CameraVolumeManager").AddComponent<CameraVolumeManager>();
        Child(player, "EventLogManager").AddComponent<EventLogManager>();
        // The character's sound events are given as FMOD event paths; SurfaceChecker is added on
        // the same object as CharacterAudio.
        var audio = Child(player, "CharacterAudio").AddComponent<CharacterAudio>();
        audio.PlayerObject = player;
        audio.FootEvent = "event:/Character/Footsteps";
        audio.JumpEvent = "event:/Character/Jump";
        audio.LandEvent = "event:/Character/Land";
        audio.RespawnEvent = "event:/Character/Respawn";
        audio.ShadowSinkingEvent = "event:/Character/ShadowSinking";
        audio.PlayerFallEvent = "event:/Character/Fall";
        audio.gameObject.AddComponent<SurfaceChecker>();
        var logs = Child(player, "AudioLogManager");
        // The AudioLogManager's primary controller sits on the same object.
        logs.AddComponent<AudioLogManager>().PrimaryAudioLogController = logs.AddComponent<AudioLogController>();
        var music = Child(player, "MusicManager").AddComponent<MusicManager>();
        music.LowpassEventString = "snapshot:/PauseMenuLowpass";
        var vibration = Child(player, "VibrationManager");
        var xbox = vibration.AddComponent<XboxVibration>();
        // VibrationManager drives the XboxVibration on the same object; the sinking curve ramps
        // from 0 to 1, the photon connector curve from 0 to 0.5.
        vibration.AddComponent<VibrationManager>().MyController = xbox;
        xbox.SinkingVibrationCurve = Curve(0f, 0f, 1f, 1f);
        xbox.PhotonConnetorVibrationCurve = Curve(0f, 0f, 1f, 0.5f);
        // The HUD canvas is a child of the rig, and the crosshair's Image and Animator share one
        // object.
        var hud = UIObject("HUD", player.transform, typeof(Canvas));
        var gui = hud.AddComponent<GameplayGUIManager>();
        var crosshair = UIObject("Crosshair", hud.transform, typeof(Image), typeof(Animator));
        gui.CrosshairImage = crosshair.GetComponent<Image>();
        gui.CrosshairInteractAnimator = crosshair.GetComponent<Animator>();

        // Debug tools, off until the debug menu turns them on.
        var debug = Child(player, "Debug");
        // Graphy and the performance logger are switched off right after being added; the
        // RemoteTriggerActivator below is left active.
        Child(debug, "Graphy").AddComponent<Tayx.Graphy.GraphyManager>().gameObject.SetActive(false);
        Child(debug, "PerformanceLogger").AddComponent<PerformanceLogger>().gameObject.SetActive(false);
        Child(debug, "RemoteTriggerActivator").AddComponent<RemoteTriggerActivator>();
        return player;
    }

    // ---------------------------------------------------------------- menu prefab

    public static GameObject BuildMenuPrefab()
    {
        // Everything below hangs under this prefab root; the MenuManager fields are filled by hand
        // first, and Wire at the end fills only what is still empty.
        var root = EngineHost.CreatePrefab("MenuManager");
        root.AddComponent<RectTransform>();
        var canvas = root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        root.AddComponent<GraphicRaycaster>();
        var menu = root.AddComponent<MenuManager>();
        menu.MainCanvas = canvas;
        menu.GameSaveManager = root.AddComponent<GameSaveManager>();
        menu.LocalizationManager = root.AddComponent<LocalizationManager>();
        // Loaded from Languages/InterfaceLanguage under the Resources folder that Setup set.
        menu.LocalizationManager.InterfaceLanguageTextFile = Resources.Load<TextAsset>("Languages/InterfaceLanguage");
        menu.DebugKey1 = KeyCode.LeftControl;
        menu.DebugKey2 = KeyCode.LeftShift;
        menu.DebugKey3 = KeyCode.D;
        menu.DebugKey4 = KeyCode.B;
        menu.DebugKey5 = KeyCode.G;
        menu.OnScreenGUIToDisableInMenu = new List<GameObject>();

        var events = Child(root, "EventSystem");
        menu.MyEventSystem = events.AddComponent<EventSystem>();
        // StandaloneInputModule is what lets the EventSystem pass input to the UI.
        events.AddComponent<StandaloneInputModule>();

        var fade = UIObject("ScreenFade", root.transform, typeof(RawImage));
        var screenFade = fade.AddComponent<ScreenFade>();
        screenFade.Image = menu.FadeImage = fade.GetComponent<RawImage>();
        // The fade image starts fully transparent, so nothing is covered until a fade runs; both
        // standard fades take 1 s.
        screenFade.Image.color = new Color(0f, 0f, 0f, 0f);
        screenFade.StandardFadeOut = new ScreenFade.Settings { Duration = 1f, StartColor = new Color(0f, 0f, 0f, 0f), EndColor = Color.black };
        screenFade.StandardFadeIn = new ScreenFade.Settings { Duration = 1f, StartColor = Color.black, EndColor = new Color(0f, 0f, 0f, 0f) };
        menu.ScreenFade = screenFade;

        // The cast holds because UIObject creates every object with a RectTransform.
        menu.MainScrollView = (RectTransform)UIObject("MainScrollView", root.transform, typeof(Image)).transform;

        // Main menu: the buttons call MenuManager's handlers, as set in the inspector.
        var main = UIObject("MainMenu", root.transform, typeof(UISetFocusOnEnable));
        menu.MainMenu = main;
        // Resume passes false to ToggleMainMenu; the other buttons call their handlers with no
        // argument. Each button goes 40 units below the previous one, so Resume sits at 0,
        // PlayGame at -40, and so on.
        menu.ResumeButton = MakeButton("Resume", main.transform, menu, nameof(MenuManager.ToggleMainMenu), false);
        menu.PlayGameButton = MakeButton("PlayGame", main.transform, menu, nameof(MenuManager.PlayGame));
        menu.RetryPuzzleButton = MakeButton("RetryPuzzle", main.transform, menu, nameof(MenuManager.ResetCurrentPuzzle));
        menu.LevelSelectionButton = MakeButton("LevelSelection", main.transform, menu, nameof(MenuManager.OpenPuzzleSelectionMenu));
        var settingsLabel = MakeButton("Settings", main.transform, menu, nameof(MenuManager.OpenSettingsMenu)).GetComponentInChildren<Text>();
        // labels in the interface language; the main menu stays closed until the menu opens it, after the language is loaded
        settingsLabel.gameObject.AddComponent<LocalizedMenuText>().Key = "menu_settings";
        menu.PlayGameButton.GetComponentInChildren<Text>().gameObject.AddComponent<LocalizedPlayContinueButtonText>();
        main.SetActive(false);
        // Buttons from here on are created inside a panel that is already inactive.
        MakeButton("Extras", main.transform, menu, nameof(MenuManager.OpenExtrasMenu));
        menu.QuitToTitleScreenButton = MakeButton("QuitToTitleScreen", main.transform, menu, nameof(MenuManager.QuitToTitleScreen));
        menu.ExitGameButton = MakeButton("ExitGame", main.transform, menu, nameof(MenuManager.ExitGame));

        var settings = UIObject("SettingsMenu", root.transform, typeof(UISetFocusOnEnable));
        menu.SettingsMenu = settings;
        MakeButton("Graphics", settings.transform, menu, nameof(MenuManager.OpenGraphicsMenu));
        MakeButton("Audio", settings.transform, menu, nameof(MenuManager.OpenAudioManager));
        MakeButton("Controls", settings.transform, menu, nameof(MenuManager.OpenControlsMenu));
        MakeButton("Language", settings.transform, menu, nameof(MenuManager.OpenLanguageMenu));

        // The four settings menus are built before BuildDebugMenu, which reads their changer
        // components.
        menu.GraphicsMenu = BuildGraphicsMenu(root.transform, menu);
        menu.AudioMenu = BuildAudioMenu(root.transform, menu);
        menu.ControlsMenu = BuildControlsMenu(root.transform, menu);
        menu.LangueMenu = BuildLanguageMenu(root.transform, menu);

        var extras = UIObject("ExtrasMenu", root.transform, typeof(UISetFocusOnEnable));
        menu.ExtrasMenu = extras;
        menu.CreditsButton = MakeButton("Credits", extras.transform, menu, nameof(MenuManager.OpenEndCredits));
        // Built before the AudioPlayer button, because that button targets the SoundTestManager on
        // it.
        menu.SoundTest = BuildSoundTest(root.transform);
        menu.AudioPlayerButton = MakeButton("AudioPlayer", extras.transform, menu.SoundTest.GetComponent<SoundTestManager>(), nameof(SoundTestManager.ToggleGameObject));
        var commentary = MakeToggle("DeveloperCommentary", extras.transform);
        // The toggle carries its own DeveloperCommentaryManager.
        commentary.gameObject.AddComponent<DeveloperCommentaryManager>().DeveloperCommentaryToggler = commentary;
        MakeButton("ClearAllSaveData", extras.transform, menu, nameof(MenuManager.ClearAllSaveData));

        // Level selection: opened (and first woken) from the main menu.
        menu.PuzzleChooserPreview = UIObject("PuzzleChooserPreview", root.transform);
        menu.PuzzlePreviewScreenshot = UIObject("PuzzlePreviewScreenshot", menu.PuzzleChooserPreview.transform, typeof(Image)).GetComponent<Image>();
        var puzzles = UIObject("PuzzleSelectionMenu", root.transform, typeof(Image), typeof(UISetFocusOnEnable));
        // The selection panel starts inactive.
        puzzles.SetActive(false);
        menu.PuzzleSelectionMenu = puzzles;
        var chooser = puzzles.AddComponent<PuzzleChooserManager>();
        var scroll = UIObject("PuzzleScrollView", puzzles.transform, typeof(ScrollRect));
        var content = UIObject("Content", scroll.transform);
        chooser.PuzzleChooserScrollRect = scroll.GetComponent<ScrollRect>();
        // The same Content object is the scroll view's content, the parent of the puzzle buttons
        // and the snapper's panel.
        chooser.PuzzleChooserScrollRect.content = (RectTransform)content.transform;
        chooser.PuzzleListParent = content.transform;
        chooser.BackButton = MakeButton("PuzzleBack", puzzles.transform, menu, nameof(MenuManager.GoBack)).GetComponent<Button>();
        chooser.PuzzleButtonPrefab = BuildPuzzleButtonPrefab();
        var snapper = puzzles.AddComponent<RectScrollSnapper>();
        snapper.ScrollRect = chooser.PuzzleChooserScrollRect;
        snapper.ContentPanel = (RectTransform)content.transform;
        snapper.ScrollParentToAddUISelectorsTo = content;
        chooser.RectScrollSnapper = snapper;

        // Must follow the four menu builders above: it looks up components on menu.ControlsMenu,
        // GraphicsMenu and LangueMenu, which are null until then.
        BuildDebugMenu(root.transform, menu);
        menu.VersionBuildGUI = UIObject("VersionBuildGUI", root.transform).AddComponent<VersionBuildGUI>();
        menu.VersionBuildGUI.VersionName = UIObject("VersionName", menu.VersionBuildGUI.transform, typeof(Text)).GetComponent<Text>();
        menu.VersionBuildGUI.PuzzleName = UIObject("PuzzleName", menu.VersionBuildGUI.transform, typeof(Text)).GetComponent<Text>();
        menu.CheckpointIndicator = UIObject("CheckpointIndicator", root.transform, typeof(Image)).AddComponent<CheckpointIconIndicator>();
        menu.CheckpointIndicator.MyImage = menu.CheckpointIndicator.GetComponent<Image>();
        var adaptive = UIObject("AdaptiveResolution", root.transform);
        menu.AdaptiveResolutionManager = adaptive.AddComponent<AdaptiveResolutionManager>();
        // The adaptive resolution object starts inactive.
        adaptive.SetActive(false);

        menu.SubtitleParent = UIObject("Subtitles", root.transform);
        menu.SubtitleBackground = UIObject("SubtitleBackground", menu.SubtitleParent.transform, typeof(Image)).GetComponent<Image>();
        menu.SubtitleText = UIObject("SubtitleText", menu.SubtitleParent.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

        // The rest of the menu's plain objects (debug menu, sound test, logos, ...).
        Wire(menu, root.transform);
        // The returned root holds every field set above plus those Wire filled.
        return root;
    }

    // The hidden debug menu (debug keys + Graphics): its buttons are built from prefabs when debug mode is turned on.
    static void BuildDebugMenu(Transform parent, MenuManager menu)
    {
        var go = UIObject("DebugMenu", parent);
        menu.DebugMenu = go;
        // DebugReferenceManager collects the changers: three taken from the settings menus, and
        // the gameplay and debug changers added to this object.
        var refs = go.AddComponent<DebugReferenceManager>();
        refs.ControlsChanger = menu.ControlsMenu.GetComponent<ControlsChanger>();
        refs.GraphicsChanger = menu.GraphicsMenu.GetComponent<GraphicsChanger>();
        refs.LanguageChanger = menu.LangueMenu.GetComponent<LanguageChanger>();
        refs.GameplayChanger = go.AddComponent<GameplayChanger>();
        refs.DebugChanger = go.AddComponent<DebugChanger>();
        refs.DebugChanger.DebugText = UIObject("DebugText", go.transform, typeof(Text)).GetComponent<Text>();
        var ui = refs.SettingsButtonUiCreator = go.AddComponent<SettingsButtonUICreator>();
        ui.ButtonPanel = UIObject("ButtonPanel", go.transform).transform;
        ui.SettingsPanel = UIObject("SettingsPanel", go.transform).transform;
        // Each control prefab pairs an engine control with its settings script.
        ui.SettingsButton = ControlPrefab("SettingsGroupButton", typeof(Button), typeof(SettingsGroupButton));
        ui.ButtonFunctionality = ControlPrefab("SettingsFunctionalityButton", typeof(Button), typeof(SettingsFunctionalityButton));
        ui.SettingsButtonToggler = ControlPrefab("SettingButtonToggler", typeof(Button), typeof(SettingButtonToggler));
        ui.FloatSlider = ControlPrefab("SettingsFloatSlider", typeof(Slider), typeof(SettingsFloatSlider));
        ui.BoolToggler = ControlPrefab("SettingsBoolToggler", typeof(Toggle), typeof(SettingsBoolToggler));
        refs.SettingsManagerCreator = go.AddComponent<SettingsManagerCreator>();
        refs.SettingsManagerCreator.MonoBehavioursToExposeAsSettings = new List<MonoBehaviour>();
        refs.DebugFunctionalityManager = go.AddComponent<DebugFunctionalityManager>();
        menu.DebugReferenceManager = refs;
    }

    static GameObject ControlPrefab(string name, Type control, Type script)
    {
        var prefab = EngineHost.CreatePrefab(name);
        // An Image becomes the control's target graphic and a Text child its label, and the
        // settings script is added last. The cast needs control to be a Selectable type; the
        // callers pass Button, Slider and Toggle.
        prefab.AddComponent<RectTransform>();
        ((Selectable)prefab.AddComponent(control)).targetGraphic = prefab.AddComponent<Image>();
        UIObject("Text", prefab.transform, typeof(Text));
        prefab.AddComponent(script);
        return prefab;
    }

    static GameObject BuildGraphicsMenu(Transform parent, MenuManager menu)
    {
        var go = UIObject("GraphicsMenu", parent, typeof(UISetFocusOnEnable));
        var g = go.AddComponent<GraphicsChanger>();
        g.OverallQualityDropdown = MakeDropdown("OverallQuality", go.transform);
        g.ShadowQualityDropdown = MakeDropdown("ShadowQuality", go.transform);
        g.ShadowReflectionsDropdown = MakeDropdown("ShadowReflections", go.transform);
        g.VolumetricLightingDropdown = MakeDropdown("VolumetricLighting", go.transform);
        g.BloomDropdown = MakeDropdown("Bloom", go.transform);
        g.AntiAliasingDropdown = MakeDropdown("AntiAliasing", go.transform);
        g.EdgeDetectionDropdown = MakeDropdown("EdgeDetection", go.transform);
        // The resolution and full-screen dropdowns skip LocalizedDropdownTexts; every other
        // dropdown here gets it.
        g.ScreenResolutionDropdown = MakeDropdown("ScreenResolution", go.transform, false);
        g.FullScreenModeDropdown = MakeDropdown("FullScreenMode", go.transform, false);
        g.FrameRateDropdown = MakeDropdown("FrameRate", go.transform);
        g.VSyncDropdown = MakeDropdown("VSync", go.transform);
        g.BrightnessSlider = MakeSlider("Brightness", go.transform);
        g.FieldOfViewSlider = MakeSlider("FieldOfView", go.transform);
        MakeButton("RestoreGraphics", go.transform, menu, nameof(MenuManager.RestoreGraphicsSettings));
        return go;
    }

    static GameObject BuildAudioMenu(Transform parent, MenuManager menu)
    {
        var go = UIObject("AudioMenu", parent, typeof(UISetFocusOnEnable));
        var a = go.AddComponent<AudioChanger>();
        a.MasterVolumeSlider = MakeSlider("MasterVolume", go.transform);
        a.MusicVolumeSlider = MakeSlider("MusicVolume", go.transform);
        a.EffectsVolumeSlider = MakeSlider("EffectsVolume", go.transform);
        a.VoiceVolumeSlider = MakeSlider("VoiceVolume", go.transform);
        a.DeveloperCommentaryVolumeSlider = MakeSlider("DeveloperCommentaryVolume", go.transform);
        MakeButton("RestoreAudio", go.transform, menu, nameof(MenuManager.RestoreAudioSettings));
        return go;
    }

    static GameObject BuildControlsMenu(Transform parent, MenuManager menu)
    {
        var go = UIObject("ControlsMenu", parent, typeof(UISetFocusOnEnable));
        var c = go.AddComponent<ControlsChanger>();
        c.LookSensitivity_Mouse_XSlider = MakeSlider("MouseSensitivityX", go.transform);
        c.LookSensitivity_Mouse_YSlider = MakeSlider("MouseSensitivityY", go.transform);
        c.LookSensitivity_Controller_XSlider = MakeSlider("ControllerSensitivityX", go.transform);
        c.LookSensitivity_Controller_YSlider = MakeSlider("ControllerSensitivityY", go.transform);
        c.ControllerDeadzoneSlider = MakeSlider("ControllerDeadzone", go.transform);
        c.VibrationStrengthSlider = MakeSlider("VibrationStrength", go.transform);
        c.InvertXToggle = MakeToggle("InvertX", go.transform);
        c.InvertYToggle = MakeToggle("InvertY", go.transform);
        c.KeyboardLayout = MakeDropdown("KeyboardLayout", go.transform);
        MakeButton("RestoreControls", go.transform, menu, nameof(MenuManager.RestoreControlsSettings));
        // The controls overview goes under the menu root, beside the controls menu rather than
        // inside it.
        menu.ControlsOverview = UIObject("ControlsOverview", parent);
        return go;
    }

    static GameObject BuildLanguageMenu(Transform parent, MenuManager menu)
    {
        var go = UIObject("LangueMenu", parent, typeof(UISetFocusOnEnable));
        var l = go.AddComponent<LanguageChanger>();
        l.InterfaceLanguageDropdown = MakeDropdown("InterfaceLanguage", go.transform);
        l.VoieOverLanguageDropdown = MakeDropdown("VoiceOverLanguage", go.transform);
        var subtitleRow = UIObject("SubtitleLanguageRow", go.transform);
        // The subtitle dropdown sits in its own row object, one level deeper than the other
        // controls.
        l.SubtitleLanguageDropdown = MakeDropdown("SubtitleLanguage", subtitleRow.transform);
        l.SubtitleToggler = MakeToggle("Subtitles", go.transform);
        l.DyslexicToggler = MakeToggle("DyslexicFont", go.transform);
        MakeButton("RestoreLanguage", go.transform, menu, nameof(MenuManager.RestoreLanguageSettings));
        return go;
    }

    // Extras -> Audio player: the unlocked voice-overs and music, its buttons calling SoundTestManager's handlers.
    static GameObject BuildSoundTest(Transform parent)
    {
        var go = UIObject("SoundTest", parent, typeof(UISetFocusOnEnable));
        // The panel starts inactive, and so does its background, which is created under the menu
        // root rather than under the panel.
        go.SetActive(false);
        var s = go.AddComponent<SoundTestManager>();
        s.VoiceOverPath = UIObject("VoiceOverPath", go.transform, typeof(Text)).GetComponent<Text>();
        s.VoiceOverCount = UIObject("VoiceOverCount", go.transform, typeof(Text)).GetComponent<Text>();
        s.MusicPath = UIObject("MusicPath", go.transform, typeof(Text)).GetComponent<Text>();
        s.MusicCount = UIObject("MusicCount", go.transform, typeof(Text)).GetComponent<Text>();
        s.TransparentBackground = UIObject("TransparentBackground", parent, typeof(Image));
        s.TransparentBackground.SetActive(false);
        // The Previous and Next buttons pass -1 and 1 to the same handler, for voice-overs and
        // music alike.
        MakeButton("PreviousVoiceOver", go.transform, s, nameof(SoundTestManager.ChangeVoiceOver), -1);
        MakeButton("NextVoiceOver", go.transform, s, nameof(SoundTestManager.ChangeVoiceOver), 1);
        MakeButton("PlayVoiceOver", go.transform, s, nameof(SoundTestManager.PlayVoiceOver));
        MakeButton("StopVoiceOver", go.transform, s, nameof(SoundTestManager.StopVoiceOver));
        MakeButton("PreviousMusic", go.transform, s, nameof(SoundTestManager.ChangeMusic), -1);
        MakeButton("NextMusic", go.transform, s, nameof(SoundTestManager.ChangeMusic), 1);
        MakeButton("PlayMusic", go.transform, s, nameof(SoundTestManager.PlayMusic));
        MakeButton("StopMusic", go.transform, s, nameof(SoundTestManager.StopMusic));
        return go;
    }

    static GameObject BuildPuzzleButtonPrefab()
    {
        var prefab = EngineHost.CreatePrefab("PuzzleChooserItem");
        prefab.AddComponent<RectTransform>();
        var image = prefab.AddComponent<Image>();
        var button = prefab.AddComponent<Button>();
        button.targetGraphic = image;
        var item = prefab.AddComponent<PuzzleChooserItem>();
        item.Image = image;
        // The item's Text is a child named "Number", while its Image is on the prefab root and
        // also serves as the button's target graphic.
        item.Text = UIObject("Number", prefab.transform, typeof(Text)).GetComponent<Text>();
        return prefab;
    }

    // ---------------------------------------------------------------- building helpers

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so localPosition stays relative to the parent; the default
        // puts the child at its parent's origin.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject UIObject(string name, Transform parent, params Type[] components)
    {
        // Created with a RectTransform in the constructor; a null parent leaves the object at the
        // scene root.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        // Components are added in the order given.
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    // A button with its label; the click calls target.method(args), a listener set in the inspector.
    public static GameObject MakeButton(string name, Transform parent, UnityEngine.Object target = null, string method = null, params object[] args)
    {
        // under the button before it in its panel, as the menu's layout stacks them
        var above = parent.Cast<Transform>().LastOrDefault(t => t.GetComponent<Button>() != null);
        var go = UIObject(name, parent, typeof(Image));
        // Only direct children of parent are searched; with no button among them the new one stays
        // at the local origin, while e.g. a panel's third button lands at y -80.
        if (above != null) go.transform.localPosition = above.localPosition + Vector3.down * 40f;
        var button = go.AddComponent<Button>();
        button.targetGraphic = go.GetComponent<Image>();
        UIObject("Text", go.transform, typeof(Text)).GetComponent<Text>().text = name;
        // Without a target no listener is added; args are passed along with the target and the
        // method name.
        if (target != null) button.onClick.AddPersistentListener(target, method, args);
        return go;
    }

    static Slider MakeSlider(string name, Transform parent)
    {
        var go = UIObject(name, parent);
        var slider = go.AddComponent<Slider>();
        // The slider gets a Value text child but no fill, handle or target graphic.
        UIObject("Value", go.transform, typeof(Text));
        return slider;
    }

    static Toggle MakeToggle(string name, Transform parent)
    {
        var go = UIObject(name, parent, typeof(Image));
        var toggle = go.AddComponent<Toggle>();
        // No checkmark is created; the toggle's own Image is its target graphic.
        toggle.targetGraphic = go.GetComponent<Image>();
        return toggle;
    }

    static Dropdown MakeDropdown(string name, Transform parent, bool localized = true)
    {
        var go = UIObject(name, parent, typeof(Image));
        var dropdown = go.AddComponent<Dropdown>();
        dropdown.captionText = UIObject("Label", go.transform, typeof(Text)).GetComponent<Text>();
        dropdown.itemText = UIObject("Item", go.transform, typeof(Text)).GetComponent<Text>();
        // Only localized dropdowns get LocalizedDropdownTexts; the caption and item texts above
        // are set either way.
        if (localized) go.AddComponent<LocalizedDropdownTexts>();
        return dropdown;
    }

    static GameObject Floor(string name, Vector3 top, float size)
    {
        var go = new GameObject(name);
        // The box centre goes half its 1 m height below top, so its upper face is at top; e.g. top
        // (0, 0, 10) gives a centre at y -0.5.
        go.transform.position = top + Vector3.down * 0.5f;
        go.AddComponent<BoxCollider>().size = new Vector3(size, 1f, size);
        return go;
    }

    static SharedInstance<T> Shared<T>(T value)
    {
        // Each call creates a new asset, so no two settings share an instance.
        var shared = ScriptableObject.CreateInstance<SharedInstance<T>>();
        shared.Instance = value;
        return shared;
    }

    /// <summary>
    /// Linear between two keys; e.g. Curve(0, 1, 1, 0.2) evaluates to 0.6 at 0.5.
    /// </summary>
    static AnimationCurve Curve(float t0, float v0, float t1, float v1) => AnimationCurve.Linear(t0, v0, t1, v1);

    // Fills the empty GameObject and engine-component reference fields of a component with child objects named
    // after the fields, as a scene would have them; the game's own components are always set by the builders.
    public static void Wire(Component component, Transform parent)
    {
        // stubs is the assembly that defines GameObject: engine types come from it, the game's own
        // types from elsewhere.
        var stubs = typeof(GameObject).Assembly;
        // Walks up from the component's type and stops at the first base type from that assembly,
        // so only fields the game's classes declare are visited; DeclaredOnly keeps each level to
        // its own fields.
        for (var t = component.GetType(); t != null && t.Assembly != stubs; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Matches Unity's serialization rule: public or [SerializeField], and not
                // [NonSerialized].
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                var current = f.GetValue(component) as UnityEngine.Object;
                // Fields that already hold an object are kept, which is why Wire runs after the
                // builders; the cast gives null for fields that hold no engine object, and those
                // then fail both type tests below.
                if (current != null) continue;
                var ft = f.FieldType;
                // A GameObject field gets a bare UI object named after the field under parent.
                if (ft == typeof(GameObject))
                    f.SetValue(component, UIObject(f.Name, parent));
                else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly == stubs && !ft.IsAbstract)
                {
                    var go = UIObject(f.Name, parent);
                    // Only concrete engine component types are created; for RectTransform the
                    // object's own transform is used, since UIObject already gave it one.
                    f.SetValue(component, ft == typeof(RectTransform) ? go.transform : go.AddComponent(ft));
                }
            }
    }
}
