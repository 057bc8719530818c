/*
 * Links crystal balls with light beams wherever one crystal has an unblocked line of sight to
 * another and power can reach it from a mother crystal. Every crystal registers in a shared static
 * list during Setup. The first crystal to run Update becomes the manager, and only the manager
 * does the shared work each frame. It raycasts every pair to find possible links, letting beams
 * pass through ShadowShrink objects. It then floods power outward from every mother, and creates
 * or destroys BeamConnector instances to match the result. Every crystal then picks its material
 * from its connection state and scales and tints its ball from the thickest attached beam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrystalBall : MonoBehaviour {
    #region variables
    /// <summary>
    /// Instantiated at the anchor crystal's pose for each new link; the prefab must carry a
    /// BeamConnector, which is fetched right after instantiation.
    /// </summary>
    public GameObject LightBeamPrefab;
    /// <summary>
    /// Instantiated once per light placed along a beam; the prefab must carry a Light component.
    /// </summary>
    public GameObject LightParticlePrefab;
    /// <summary>
    /// Enabled in OnEnable and disabled in OnDisable, so it follows this component's enabled state.
    /// </summary>
    public Light StaticMotherLight;
    public float WarningDistance = 0.75f;
    /// <summary>
    /// Reference thickness: beam thickness divided by this gives both the ball scale and the lerp
    /// factor for light range, so it must be nonzero.
    /// </summary>
    public float LightBeamRadius;
    public Transform BallGraphics;
    public Collider TheCollider;
    public Transform RootTransform;
    /// <summary>
    /// Filled from the children of BallGraphics in Setup; each renderer's emission colour is copied
    /// from the thickest attached beam.
    /// </summary>
    public HashSet<Renderer> BallRenderers = new HashSet<Renderer>();
    public List<Transform> RotatingLines = new List<Transform>();
    public List<Transform> RotatingHand = new List<Transform>();
    /// <summary>
    /// Layer name resolved in Setup; an unknown name disables the component, and a RootTransform
    /// already on this layer destroys it.
    /// </summary>
    public string RespawnLayer;
    /// <summary>
    /// Spacing between lights along a beam; a beam 3.2 long with spacing 1 gets ceil(3.2) = 4
    /// lights.
    /// </summary>
    public float LightObjectDistance = 1f;
    /// <summary>
    /// Built in AssignLayers so beam raycasts only see the default layer and the crystal layer.
    /// </summary>
    private LayerMask _beamRaycastLayerMask;

    [ColorUsage(false, true)]
    public Color NormalColor = Color.white;

    [ColorUsage(false, true)]
    public Color DangerColor = Color.red;

    /// <summary>
    /// A mother is a power source: it always counts as Active, seeds power flow and never has its
    /// ball graphic resized.
    /// </summary>
    public bool IsMother;
    /// <summary>
    /// Set to the running crystal count at Setup, so it equals this crystal's list index at the
    /// moment it registers.
    /// </summary>
    [ReadOnly]
    public int ID;
    /// <summary>
    /// When true, GetCrystalBallHit searches from the hit collider rather than the hit transform.
    /// </summary>
    public bool UseGustavsColliderFix = false;

    [HideInInspector]
    public Transform Transform;
    private int _respawnLayer;
    /// <summary>
    /// A mother is always active; any other crystal is active only while it has beams in
    /// ConnectedBeams.
    /// </summary>
    public bool Active { get { return IsMother || ConnectedBeams.Count > 0; } }
    public Vector3 Position { get { return Transform.position; } }

    //these are for finding connections
    public HashSet<CrystalBall> PossibleConnections = new HashSet<CrystalBall>();
    /// <summary>
    /// Crystals joined to this one by power flow; cleared and rebuilt every frame in
    /// MapElectricityFlow.
    /// </summary>
    public HashSet<CrystalBall> ConnectedTo = new HashSet<CrystalBall>();
    /// <summary>
    /// Directed edges recorded while power flows outward from a mother.
    /// </summary>
    public HashSet<CrystalBall> SendsPowerTo = new HashSet<CrystalBall>();
    /// <summary>
    /// Distinct mothers whose power reached this crystal; a mother also lists itself.
    /// </summary>
    public HashSet<CrystalBall> PoweredBy = new HashSet<CrystalBall>();
    public HashSet<BeamConnector> ConnectedBeams = new HashSet<BeamConnector>();

    /// <summary>
    /// Both crystals of a pair map each other to the same BeamConnector, so a key here means a beam
    /// already exists.
    /// </summary>
    private Dictionary<CrystalBall, BeamConnector> ConnectedCrystalsAndBeams = new Dictionary<CrystalBall, BeamConnector>();

    //these are for managing light sources() following the light beams based on distance
    private static List<CrystalBall> AllCrystalBalls = new List<CrystalBall>();
    /// <summary>
    /// Kept equal to the registry size by Setup and OnDisable; the pair loops iterate up to this
    /// count.
    /// </summary>
    private static int numberOfCrystalBalls = 0;
    /// <summary>
    /// The lights spread along each beam, keyed by the beam they belong to.
    /// </summary>
    public static Dictionary<BeamConnector, List<Light>> ConnectedBeamsAndLights = new Dictionary<BeamConnector, List<Light>>();
    private Vector3 DISABLED_SCALE = Vector3.one * 0.1f;
    public delegate void LightBeamCreatedDelegate();
    /// <summary>
    /// Raised after each new beam has been stored on both of its crystals.
    /// </summary>
    public static event LightBeamCreatedDelegate OnLightBeamCreated;

    /// <summary>
    /// Largest PoweredBy count reached by any crystal in the last flow pass; a crystal reached from
    /// two different mothers gives 2.
    /// </summary>
    public static int HighestMotherCount { get; private set; }

    //before 'Start' for additional crystals to tell this is assigned
    protected static bool _managerAssigned = false;

    //for laying electricity the additional lines uses this as well
    protected static bool[,] _matrixOfPossibleConnections = new bool[0, 0];
    /// <summary>
    /// Resized together with the possible-connections matrix whenever the crystal count changes.
    /// </summary>
    protected static bool[,] _matrixOfPoweredConnections = new bool[0, 0];

    /// <summary>
    /// ShadowShrink objects that beam raycasts passed through this frame; their flags are reset
    /// before the next frame's raycasts.
    /// </summary>
    private HashSet<ShadowShrink> _hitShrinkables = new HashSet<ShadowShrink>();
    protected static int _managerID = 0;
    private int _HashID;
    public class CrystalBallConnection {
        public CrystalBall Anchor;
        public CrystalBall Target;
        public CrystalBallConnection(CrystalBall anchor, CrystalBall target) {
            Anchor = anchor;
            Target = target;
        }
    }
    /// <summary>
    /// Copy of the renderer's materials; ManageCrystalMaterials writes slots 0 and 1, so the
    /// renderer needs at least two materials.
    /// </summary>
    private Material[] CrystalRendererMaterials;
    public MeshRenderer CrystalRenderer;
    public Material InactiveMaterial;
    public Material ActiveMaterial;
    public bool DisableTubeLightForDexLevels = false;
    #endregion


    /// <summary>
    /// Setup runs on every enable, so a crystal that OnDisable removed from the registry registers
    /// again with a new ID.
    /// </summary>
    void OnEnable() {
        Setup();
        if (StaticMotherLight != null)
            StaticMotherLight.enabled = true;
    }

    void Start() {
        // Runs after OnEnable, so the raycast mask is ready before the first Update.
        AssignLayers();
    }

    private void AssignLayers() {
        // Moves this object onto the crystal layer so that other crystals' beam raycasts can hit
        // it.
        gameObject.layer = LayerMask.NameToLayer(LayerManager.PHOTON_CONNECTOR_CRYSTAL_BALL_LAYER);
        // Bitmask with one bit per layer; for example, layers 0 and 9 would give 1 | 512 = 513.
        _beamRaycastLayerMask = 1 << LayerMask.NameToLayer(LayerManager.DEFAULT_LAYER) | 1 << LayerMask.NameToLayer(LayerManager.PHOTON_CONNECTOR_CRYSTAL_BALL_LAYER);
    }

    public void Setup() {
        // The hash code identifies this instance in the manager check.
        _HashID = GetHashCode();
        if (RootTransform == null) {
            Debug.Log("Assign RootTransform for " + name);
            this.enabled = false;
            return;
        }

        _respawnLayer = LayerMask.NameToLayer(RespawnLayer);
        if (_respawnLayer == -1) {
            Debug.Log("Assign valid RespawnLayer for " + name);
            this.enabled = false;
            return;
        }
        //destroy these components if the crystal is in the same layer as PlatformRespawner, which means player is dead
        if (RootTransform.gameObject.layer == _respawnLayer) {
            // Destroys only this component, not the GameObject.
            Destroy(this);
            return;
        }

        if (TheCollider == null) {
            // Falls back to a collider on the same GameObject when none is assigned.
            TheCollider = GetComponent<Collider>();
        }
        if (BallGraphics != null) {
            BallRenderers.UnionWith(BallGraphics.GetComponentsInChildren<Renderer>());
        }
        Transform = transform;
        // The ID is read before the list insert and the counter increment, so it matches this
        // crystal's new index.
        ID = numberOfCrystalBalls;
        AllCrystalBalls.Add(this);
        numberOfCrystalBalls++;

        if (CrystalRenderer != null) {
            // Caches the materials array once so ManageCrystalMaterials can swap slots and assign
            // it back each frame.
            CrystalRendererMaterials = CrystalRenderer.materials;
        }
    }

    /// <summary>
    /// Only the manager runs the three shared steps, and their order matters: flow needs this
    /// frame's PossibleConnections, and beam management needs both the matrix and ConnectedTo.
    /// Material and animation updates run on every crystal.
    /// </summary>
    void Update() {
        if (CheckAndAssignManager()) {
            FindPossibleConnections();
            MapElectricityFlow();
            ManageBeams();
        }
        ManageCrystalMaterials();
        AnimateLightBall();
    }

    /// <summary>
    /// Claims the manager role when nobody holds it; returns true only for the manager.
    /// </summary>
    private bool CheckAndAssignManager() {
        if (!_managerAssigned) {
            _managerID = _HashID;
            _managerAssigned = true;
        } else if (_managerID != _HashID) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reallocating a matrix resets every entry to false, which happens whenever a crystal
    /// registers or leaves. Shrinkable flags are cleared before the new raycasts. With three
    /// crystals the loops test the pairs (0,1), (0,2) and (1,2), keeping both PossibleConnections
    /// sets in step.
    /// </summary>
    private void FindPossibleConnections() {
        if (_matrixOfPossibleConnections.GetLength(0) != AllCrystalBalls.Count || _matrixOfPossibleConnections.GetLength(1) != AllCrystalBalls.Count) {
            _matrixOfPossibleConnections = new bool[AllCrystalBalls.Count, AllCrystalBalls.Count];
        }
        if (_matrixOfPoweredConnections.GetLength(0) != AllCrystalBalls.Count || _matrixOfPoweredConnections.GetLength(1) != AllCrystalBalls.Count) {
            _matrixOfPoweredConnections = new bool[AllCrystalBalls.Count, AllCrystalBalls.Count];
        }
        ClearShrinkables();
        bool canConnect;
        CrystalBall anchor, target;
        for (int i = 0; i < numberOfCrystalBalls; i++) {
            for (int j = i + 1; j < numberOfCrystalBalls; j++) {
                anchor = AllCrystalBalls[i];
                target = AllCrystalBalls[j];
                canConnect = CheckIfCrystalsCanConnect(anchor, target);
                _matrixOfPossibleConnections[i, j] = canConnect;
                if (canConnect) {
                    target.PossibleConnections.Add(anchor);
                    anchor.PossibleConnections.Add(target);
                } else {
                    target.PossibleConnections.Remove(anchor);
                    anchor.PossibleConnections.Remove(target);
                }
            }
        }
    }

    /// <summary>
    /// Undoes the flags set by last frame's raycasts so those ShadowShrink objects block beams
    /// again until a raycast hits them.
    /// </summary>
    private void ClearShrinkables() {
        foreach (var hitShrinkables in _hitShrinkables) {
            if (hitShrinkables != null) {
                hitShrinkables.HitByBeam = false;
                hitShrinkables.IgnoreRaycasts = false;
            }
        }
        _hitShrinkables.Clear();
    }

    /// <summary>
    /// Casts an unlimited ray from the anchor toward the target; the link succeeds only if the
    /// first non-shrinkable hit resolves to the target crystal.
    /// </summary>
    private bool CheckIfCrystalsCanConnect(CrystalBall anchor, CrystalBall target) {
        Ray ray = new Ray(anchor.Position, target.Position - anchor.Position);
        RaycastHit hit;
        bool success = false;
        CrystalBall hitCrystalBall;

        //keep raycasting until we hit a non-shrando, or expend it's number
        bool hitShrinkable = false;
        //prevent freezing from unknown bugs
        int hitAttempts = 0;
        // A ShadowShrink hit is flagged and the ray is cast again. Each retry depends on
        // IgnoreRaycasts keeping that object out of the next cast, and the loop stops after 20
        // attempts.
        do {
            hitShrinkable = false;
            hitAttempts++;
            // Trigger colliders are ignored, so only solid colliders on the masked layers can
            // block or accept the beam.
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, _beamRaycastLayerMask, QueryTriggerInteraction.Ignore)) {
                ShadowShrink shrinkable;
                var hitObject = hit.transform.gameObject;
                //work around for finding dynamically generated shrinkables, using dictionary in shrink
                if (ShadowShrink.AllShrinkables.TryGetValue(hitObject, out shrinkable)) {
                    hitShrinkable = true;
                    _hitShrinkables.Add(shrinkable);
                    shrinkable.IgnoreRaycasts = true;
                    shrinkable.HitByBeam = true;
                } else {
                    // Any other hit ends the loop; hitting a different crystal or a wall leaves
                    // success false.
                    hitCrystalBall = GetCrystalBallHit(hit, UseGustavsColliderFix);
                    if (hitCrystalBall != null && hitCrystalBall == target) {
                        success = true;
                    }
                }
            }
        } while (hitShrinkable && hitAttempts < 20);

        if (hitAttempts >= 20) {
            print("Lightbeam hit TOO MANY SHRINKABLES!");
        }

        return success;
    }

    /// <summary>
    /// Clears flow results on every crystal first, then runs a separate search from each mother, so
    /// crystals reachable from several mothers collect all of them in PoweredBy.
    /// </summary>
    private void MapElectricityFlow() {
        HighestMotherCount = 0;
        foreach (var crystalBall in AllCrystalBalls) {
            crystalBall.SendsPowerTo.Clear();
            crystalBall.ConnectedTo.Clear();
            crystalBall.PoweredBy.Clear();
        }
        HashSet<CrystalBall> theCurrentLine = new HashSet<CrystalBall>();
        for (int i = 0; i < numberOfCrystalBalls; i++) {
            if (AllCrystalBalls[i].IsMother) {
                // Each mother starts with an empty path containing only itself.
                theCurrentLine.Clear();
                CrystalBall mother = AllCrystalBalls[i];
                theCurrentLine.Add(mother);
                mother.PoweredBy.Add(mother);
                ElectricityFlow(mother, mother, ref theCurrentLine);
            }
        }
    }

    /// <summary>
    /// Depth-first search in which theCurrentLine holds only the crystals on the current path and
    /// is popped on backtrack. A crystal can therefore be reached again by another route. For
    /// example, with mother M linked to A and B and A linked to B, it walks M→A→B and M→B→A.
    /// </summary>
    private void ElectricityFlow(CrystalBall mother, CrystalBall anchor, ref HashSet<CrystalBall> theCurrentLine) {
        foreach (var target in anchor.PossibleConnections) {
            if (!theCurrentLine.Contains(target)) {
                theCurrentLine.Add(target);
                anchor.SendsPowerTo.Add(target);
                // PoweredBy is a set, so reaching the same crystal by several routes from one
                // mother still counts that mother once.
                target.PoweredBy.Add(mother);
                int numberOfMothers = target.PoweredBy.Count;
                if (numberOfMothers > HighestMotherCount) {
                    HighestMotherCount = numberOfMothers;
                }

                ConnectCrystals(anchor, target);
                ElectricityFlow(mother, target, ref theCurrentLine);
            }
        }
        // Removing the anchor on return lets later branches pass through it; after the mother
        // returns, the path is empty again.
        theCurrentLine.Remove(anchor);
    }

    /// <summary>
    /// For each pair: if it is visible and connected by flow, a beam is created unless one exists;
    /// otherwise the pair is unlinked and any beam is destroyed.
    /// </summary>
    private void ManageBeams() {
        for (int i = 0; i < numberOfCrystalBalls; i++) {
            for (int j = i + 1; j < numberOfCrystalBalls; j++) {
                if (_matrixOfPossibleConnections[i, j] && AllCrystalBalls[i].ConnectedTo.Contains(AllCrystalBalls[j])) {
                    if (!AllCrystalBalls[i].ConnectedCrystalsAndBeams.ContainsKey(AllCrystalBalls[j])) {
                        EstablishBeamConnection(AllCrystalBalls[i], AllCrystalBalls[j]);
                    }
                } else {
                    DisconnectCrystalsAndDestroyBeam(AllCrystalBalls[i], AllCrystalBalls[j]);
                }
            }
        }
    }
    /// <summary>
    /// Runs on every crystal: slots 0 and 1 get the active material while ConnectedTo is non-empty
    /// and the inactive one otherwise. Assigning the array back applies the change.
    /// </summary>
    void ManageCrystalMaterials(){
      if(CrystalRenderer==null||ActiveMaterial==null||InactiveMaterial==null)return;
      if(ConnectedTo.Count>0){
          CrystalRendererMaterials[0]=ActiveMaterial;
          CrystalRendererMaterials[1]=ActiveMaterial;
      }
      else{
          CrystalRendererMaterials[0]=InactiveMaterial;
          CrystalRendererMaterials[1]=InactiveMaterial;
      }
      CrystalRenderer.materials=CrystalRendererMaterials;
    }

    /// <summary>
    /// Flood-fills from the mothers, then gives a beam to every visible pair whose lower-index
    /// crystal was reached.
    /// </summary>
    private void ManageBeamsOLD() {
        HashSet<CrystalBall> successfullyConnected = new HashSet<CrystalBall>();
        for (int i = 0; i < numberOfCrystalBalls; i++) {
            if (AllCrystalBalls[i].IsMother) {
                CrystalBall mother = AllCrystalBalls[i];
                if (!successfullyConnected.Contains(mother)) {
                    successfullyConnected.Add(mother);
                    GrassBurnConnections(mother, ref successfullyConnected);
                }
            }
        }
        for (int i = 0; i < numberOfCrystalBalls; i++) {
            for (int j = i + 1; j < numberOfCrystalBalls; j++) {
                if (_matrixOfPossibleConnections[i, j] && successfullyConnected.Contains(AllCrystalBalls[i])) {
                    ConnectCrystalsOLD(AllCrystalBalls[i], AllCrystalBalls[j]);
                } else {
                    DisconnectCrystalsAndDestroyBeam(AllCrystalBalls[i], AllCrystalBalls[j]);
                }
            }
        }
    }

    /// <summary>
    /// Recursive flood fill; unlike ElectricityFlow, its visited set never shrinks, so each crystal
    /// is expanded once.
    /// </summary>
    private void GrassBurnConnections(CrystalBall anchor, ref HashSet<CrystalBall> successfullyConnected) {
        foreach (var target in anchor.PossibleConnections) {
            if (!successfullyConnected.Contains(target)) {
                successfullyConnected.Add(target);
                GrassBurnConnections(target, ref successfullyConnected);
            }
        }
    }

    /// <summary>
    /// Adds the link in both directions so ConnectedTo stays symmetric.
    /// </summary>
    private void ConnectCrystals(CrystalBall anchor, CrystalBall target) {
        anchor.ConnectedTo.Add(target);
        target.ConnectedTo.Add(anchor);
    }

    private void ConnectCrystalsOLD(CrystalBall anchor, CrystalBall target) {
        if (!anchor.ConnectedCrystalsAndBeams.ContainsKey(target)) {
            EstablishBeamConnection(anchor, target);
        }
    }

    /// <summary>
    /// Always removes the flow link both ways; a beam is torn down only if the anchor has one
    /// recorded for the target.
    /// </summary>
    private void DisconnectCrystalsAndDestroyBeam(CrystalBall anchor, CrystalBall target) {
        anchor.ConnectedTo.Remove(target);
        target.ConnectedTo.Remove(anchor);
        if (anchor.ConnectedCrystalsAndBeams.ContainsKey(target)) {
            BreakBeamConnection(anchor, target);
        }
    }

    /// <summary>
    /// Removes the beam from both crystals' maps, the lights map and the static BeamConnector
    /// registry before destroying it.
    /// </summary>
    private void BreakBeamConnection(CrystalBall anchor, CrystalBall target) {
        BeamConnector connector = anchor.ConnectedCrystalsAndBeams[target];
        if (connector == null) return;
        anchor.ConnectedCrystalsAndBeams.Remove(target);
        target.ConnectedCrystalsAndBeams.Remove(anchor);
        ConnectedBeamsAndLights.Remove(connector);
        BeamConnector.AllBeams.Remove(connector);
        connector.DestroyBeam();
    }

    /// <summary>
    /// The beam is stored under both crystals so later lookups from either side find it.
    /// </summary>
    private void EstablishBeamConnection(CrystalBall anchor, CrystalBall target) {
        BeamConnector beam = Instantiate(LightBeamPrefab, anchor.Transform.position, anchor.Transform.rotation).GetComponent<BeamConnector>();
        beam.AssignCrystals(anchor, target);
        anchor.ConnectedCrystalsAndBeams.Add(target, beam);
        target.ConnectedCrystalsAndBeams.Add(anchor, beam);

        if (OnLightBeamCreated != null)
            OnLightBeamCreated();
    }

    /// <summary>
    /// Both crystals of a pair hold the same beam, so each beam has its lights refreshed twice per
    /// call; afterwards the recorded ShadowShrink objects block raycasts again.
    /// </summary>
    private void AdjustBeams() {
        for (int i = 0; i < AllCrystalBalls.Count; i++) {
            for (int j = 0; j < AllCrystalBalls[i].ConnectedCrystalsAndBeams.Count; j++) {
                var item = AllCrystalBalls[i].ConnectedCrystalsAndBeams.ElementAt(j);
                CreateAndManageLightObjects(item.Value);
            }
        }
        foreach (var hitShrinkables in _hitShrinkables) {
            hitShrinkables.IgnoreRaycasts = false;
        }
    }

    /// <summary>
    /// Searches the hit object and its children, starting from the collider or the transform
    /// depending on the flag.
    /// </summary>
    public static CrystalBall GetCrystalBallHit(RaycastHit hit, bool UseGsColliderFix) {
        if (UseGsColliderFix) {
            return hit.collider.GetComponentInChildren<CrystalBall>();
        }
        //since we are using triggers to get crystalballs, and they are in children objects, have GetComponentInChildren
        return hit.transform.GetComponentInChildren<CrystalBall>();
    }

    /// <summary>
    /// Keeps ceil(length / LightObjectDistance) lights on the beam. For length 2.5 and spacing 1
    /// that is 3, so with 5 existing lights, indices 4 and 3 are destroyed. New lights are parented
    /// to the beam's transform.
    /// </summary>
    private void CreateAndManageLightObjects(BeamConnector beam) {
        var lod = Mathf.CeilToInt(beam.Length / LightObjectDistance);
        if (!ConnectedBeamsAndLights.ContainsKey(beam)) {
            ConnectedBeamsAndLights.Add(beam, new List<Light>());
        }
        var lights = ConnectedBeamsAndLights[beam];
        var difference = lod - lights.Count;
        if (difference > 0) {
            for (int i = 0; i < difference; i++) {
                Light light = Instantiate(LightParticlePrefab).GetComponent<Light>();
                light.transform.parent = beam.Transform;
                lights.Add(light);
            }
        } else if (difference < 0) {
            for (int i = lights.Count - 1; i >= lod; i--) {
                Destroy(lights[i].gameObject);
                lights.RemoveAt(i);
            }
        }
        AlignLightObjects(lights, beam);
    }

    /// <summary>
    /// The end point is the anchor position plus Forward times the beam length. A single light sits
    /// halfway. Otherwise the lights are spaced evenly from anchor to end, so 3 lights sit at 0,
    /// 0.5 and 1, and an empty list moves nothing.
    /// </summary>
    private void AlignLightObjects(List<Light> lights, BeamConnector beam) {
        float distance = beam.Length;
        Vector3 middlePoint = beam.AnchorPosition + beam.Forward * distance;
        int numberOFLightObjects = lights.Count;
        if (numberOFLightObjects == 1) {
            lights[0].transform.position = Vector3.Lerp(beam.AnchorPosition, middlePoint, 0.5f);
        } else {
            for (int i = 0; i < numberOFLightObjects; i++) {
                float lerpValue = (float)i / (numberOFLightObjects - 1);
                Vector3 position = Vector3.Lerp(beam.AnchorPosition, middlePoint, lerpValue);
                lights[i].transform.position = position;
            }
        }
        ColorAndResizeLightObjects(lights, beam);
    }

    /// <summary>
    /// Each colour channel is clamped to 0..1. Range lerps from 1.5 to 2.27 by thickness over
    /// radius, so half the radius gives 1.885. It then gains random flicker of up to 0.2 times
    /// DangerAmount plus up to 0.015.
    /// </summary>
    private void ColorAndResizeLightObjects(List<Light> lights, BeamConnector beam) {
        foreach (var item in lights) {
            item.color = new Color(Mathf.Clamp01(beam.GetColor().r), Mathf.Clamp01(beam.GetColor().g), Mathf.Clamp01(beam.GetColor().b));
            item.range = Mathf.Lerp(1.5f, 2.27f, beam.Thickness / this.LightBeamRadius);
            item.range = item.range + (beam.DangerAmount * UnityEngine.Random.value * 0.2f);
            item.range = item.range + UnityEngine.Random.value * 0.015f;
        }
    }

    /// <summary>
    /// Only non-mother crystals resize: the ball follows the thickest attached beam, or shrinks to
    /// DISABLED_SCALE with no beams. The rotating parts turn on every crystal.
    /// </summary>
    private void AnimateLightBall() {
        //the mother does not change size
        if (!IsMother) {
            if (ConnectedBeams.Count > 0) {
                float thickness = 0;
                var beam = ConnectedBeams.FirstOrDefault();
                foreach (var item in ConnectedBeams) {
                    //check if we should disable tube-light yet
                    if (DisableTubeLightForDexLevels)
                        if (!item.TubeLightHasBeenDisabledForDexLevel)
                            item.DisableTubeLightForDexLevels();
                    if (item.Thickness > thickness) {
                        thickness = item.Thickness;
                        beam = item;
                    }
                }
                if (beam != null) {
                    //Lerp to make scaling slower
                    float s = Mathf.Lerp(beam.Scaler.localScale.x, thickness, 0.9f);
                    BallGraphics.localScale = Vector3.one * (s / this.LightBeamRadius);
                    //just changed so this uses emission instead of an actual flat color; that looks a little weird to me
                    foreach (var renderer in BallRenderers) {
                        // Reading renderer.material gives each renderer its own material instance
                        // before the beam's emission colour is copied onto it.
                        renderer.material.SetColor("_EmissionColor", beam.Renderer.material.GetColor("_EmissionColor"));
                    }
                }
            } else {
                BallGraphics.localScale = DISABLED_SCALE;
            }
        }

        //always rotating
        for (int i = 0; i < RotatingLines.Count; i++) {
            if (RotatingLines[i] == null)
                continue;
            // Spins 500 degrees per second about the local up axis, then 100 degrees per second
            // about the crystal's world-space right axis.
            RotatingLines[i].Rotate(Vector3.up * Time.deltaTime * 500f);
            RotatingLines[i].Rotate(Transform.TransformDirection(Vector3.right) * Time.deltaTime * 100f, Space.World);
        }
        foreach (var item in RotatingHand) {
            // Hands spin 150 degrees per second about their local up axis.
            item.Rotate(Vector3.up * Time.deltaTime * 150f);
        }
    }

    /// <summary>
    /// Tears down the links and beams of every pair, not only this crystal's; the manager rebuilds
    /// the remaining ones on its next Update.
    /// </summary>
    void OnDisable() {
        for (int i = 0; i < numberOfCrystalBalls; i++) {
            for (int j = i + 1; j < numberOfCrystalBalls; j++) {
                DisconnectCrystalsAndDestroyBeam(AllCrystalBalls[i], AllCrystalBalls[j]);
            }
        }

        //reset stuff so that the next one will grab manager
        if (_HashID == _managerID) {
            // Clearing the role lets the next crystal to run Update become the manager.
            _managerID = -1;
            _managerAssigned = false;
        }

        // The counter is decremented only if this crystal was actually registered, keeping it
        // equal to the list size.
        if (AllCrystalBalls.Remove(this))
            numberOfCrystalBalls--;
        foreach (var crystal in AllCrystalBalls)
            crystal.PossibleConnections.Remove(this);
        PossibleConnections.Clear();
        if (StaticMotherLight != null)
            StaticMotherLight.enabled = false;

    }

    /// <summary>
    /// Replaces the shared registries and this instance's collections with empty ones, runs Setup
    /// again on every CrystalBall in the scene, then destroys every beam in the BeamConnector
    /// registry.
    /// </summary>
    private void ResetAllLightBeams() {
        AllCrystalBalls.Clear();
        AllCrystalBalls = new List<CrystalBall>();
        ConnectedBeams.Clear();
        ConnectedBeams = new HashSet<BeamConnector>();
        ConnectedCrystalsAndBeams.Clear();
        ConnectedCrystalsAndBeams = new Dictionary<CrystalBall, BeamConnector>();
        ConnectedBeamsAndLights.Clear();
        ConnectedBeamsAndLights = new Dictionary<BeamConnector, List<Light>>();
        foreach (var crystal in GameObject.FindObjectsOfType<CrystalBall>()) {
            crystal.Setup();
        }
        foreach (var beam in BeamConnector.AllBeams) {
            beam.DestroyBeam();
        }
    }
}
