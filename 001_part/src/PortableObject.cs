/*
 * Lets the player pick up, carry, drop and throw a physics object, and keeps a static registry of
 * every enabled instance. Start caches the transform, rigidbody, layer and constraints, and checks
 * the anchor setup made by InstantiateObject, disabling the component if that check fails; it also
 * prepares an optional overlap volume. PickUp makes the rigidbody kinematic and ignores collisions
 * with the player; LetGo reverses that, applies a velocity and restores the original parent and
 * scene. After a release, Update sphere-casts downward until it finds ground and parents the
 * object to any MovingObject it landed on. While the object is carried, Update checks no-placement
 * zones and drives controller vibration from the connected beams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(ObjectResetterIfFallingBelowYPosition))]
[RequireComponent(typeof(Rigidbody))]
public class PortableObject : BaseBehavior, IDebugObservable
{
    /// <summary>
    /// Through InspectorShowIf, MovementMultiplier is shown in the inspector only while this is
    /// set.
    /// </summary>
    public bool ConstrainMovement;

    [InspectorIndent]
    [InspectorShowIf("ConstrainMovement")]
    public float MovementMultiplier = 1f;

    //Public
    [HideInInspector] public Rigidbody Rigidbody = null;
    [HideInInspector] public Collider Collider = null; //This may be assigned differently in different subclasses, if so just update reference
    /// <summary>
    /// Created and positioned by InstantiateObject; Start disables the component if this is still
    /// null.
    /// </summary>
    [InspectorDisabled] public Transform CarryAnchor = null;
    /// <summary>
    /// InstantiateObject sets this to the negated local position of the player's point.
    /// WallClippingAvoider rewrites its z every frame while the object is carried.
    /// </summary>
    [InspectorDisabled] public Vector3 CarryOffset;
    /// <summary>
    /// Assigned by CheckIfInstantiatedValuesAreStillTheSame and InstantiateObject;
    /// LetGoOnRespawning moves the object through it, while most other methods use the private
    /// _transform cached in Start.
    /// </summary>
    [HideInInspector] public Transform Transform;
    [HideInInspector] public bool IsGrounded = false;
    /// <summary>
    /// Starts true, so a freshly started object also runs the ground check. LetGo sets it again,
    /// and finding ground clears it, which stops further ground checks in Update.
    /// </summary>
    [HideInInspector] public bool wasLetGo = true;
    public TriggerCall TriggerOnPickup;

    /// <summary>
    /// Computed once at the end of Start, so later edits to CarryOffset, such as
    /// WallClippingAvoider's, do not change it.
    /// </summary>
    public float CarryOffsetMagnitude { get; private set; }
    [InspectorDivider]
    public float ThrowForce = 0.1f;
    /// <summary>
    /// Shared by all instances: OnEnable adds and OnDisable removes, so the list holds the
    /// currently enabled ones. Being static, it outlives any single scene.
    /// </summary>
    protected static List<PortableObject> _allPortables = new List<PortableObject>();

    [InspectorDivider] public Collider OverlapCollider = null;

    /// <summary>
    /// IsOverlapping inverts this mask, so these layers are excluded from its overlap query.
    /// </summary>
    [InspectorTooltip("Set this to 'Player' as a minimum (can't be done by default...).")] 
    public LayerMask LayersToIgnore;

    /// <summary>
    /// IsOverlapping reads Count directly, so this set has to be assigned before that call. When
    /// the set is empty, any hit counts as an overlap.
    /// </summary>
    public HashSet<Collider> CollidersToIgnore;

    //Protected and private
    protected int _originalLayer;
    protected Transform _originalParent;
    /// <summary>
    /// Recorded only when validation in Start succeeds; StayGrounded restores it whenever the loose
    /// object moves.
    /// </summary>
    private bool _originallyKinematic = false;
    private RigidbodyConstraints _originalRigidConstraints;
    protected Transform _overlapBox = null;
    protected LayerMask _playerLayerMask;
    private Transform _transform;
    private GameObject _outlineObject = null;
    private Transform _parentTransform = null;

    private Vector3 BACKUP_CARRY_OFFSET = new Vector3(0f, 0.25f, -0.2f);
    /// <summary>
    /// Extra reach added to the sphere-cast length in GroundCheck, on top of a fixed 1 unit.
    /// </summary>
    private float GROUND_CHECK_DISTANCE = 0.02f;
    public bool Carried { get; protected set; }
    /// <summary>
    /// Updated only while the object is carried, so after a drop it keeps the last carried value.
    /// </summary>
    public float HighestBeamDangerValue { get; private set; }
    public static List<PortableObject> ALL_PORTABLES
    {
        get { return _allPortables; }
        protected set { _allPortables = value; }
    }
    public bool ColliderShouldBeTriggerWhenPickedUp = true;
    private GlowObjectCmd _glowObj;
    /// <summary>
    /// Stays NaN when no overlap collider is set or its type is neither box nor sphere, and
    /// IsOverlapping then returns false.
    /// </summary>
    private OverlapType _overlapType = OverlapType.NaN;
    /// <summary>
    /// For a box this holds half extents. For a sphere it holds the radius on all three axes.
    /// SetupOverlapCollider then multiplies both by lossy scale.
    /// </summary>
    private Vector3 _overlapMeasurements = Vector3.zero;
    private Transform _overlapColliderTransform;
    public bool CanBeMovedFreelyWithCamera;
    private ObjectResetterIfFallingBelowYPosition _objectResetterIfFallingBelowYPosition;
    public bool SkipGroundCheck;
    /// <summary>
    /// SetCorrectScene moves a root-level object back into this scene after release.
    /// </summary>
    private Scene _originalScene;
    private PortableObjectLegs _portableLegs;
    private CrystalBall _myCrystalBall;

    /// <summary>
    /// The MovingObject the object last landed on, or null after landing on anything else.
    /// </summary>
    public MovingObject MyMovingObject { get; private set; }

    //WALL CHECK
    private Collider[] _zoneCollidersWhereObjectCannotBePlacedBuffer = new Collider[1];
    public List<GameObject> GameObjectsToToggleWhenInsideZoneWhereObjectCannotBePlaced;
    public bool IsInsideZoneWhereObjectCannotBePlaced { get; private set; }
    private int _zoneWhereObjectsCantBePlacedLayerMask;

    //Enums
    private enum OverlapType
    {
        /// <summary>
        /// NaN marks an overlap shape that is unset or unsupported.
        /// </summary>
        NaN, Box, Sphere
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start, so the instance is registered even if Start later
        // disables it.
        ALL_PORTABLES.Add(this);
    }

    private void OnDisable()
    {
        ALL_PORTABLES.Remove(this);
    }

    protected virtual void Start()
    {
        if (this.transform != null) _transform = this.transform;
        // Records the current parent, which may be null, as the one LetGo and
        // SetGroundedToMovingObject return to.
        _originalParent = _transform.parent == null ? null : _transform.parent;
        Rigidbody = GetComponent<Rigidbody>();
        _originalLayer = this.gameObject.layer;
        _originalRigidConstraints = Rigidbody.constraints;
        // On failure the component is disabled, but Start still runs to the end, so the cached
        // fields below are filled either way.
        if (!CheckIfInstantiatedValuesAreStillTheSame()) enabled = false;

        SetupOverlapCollider();
        _objectResetterIfFallingBelowYPosition = GetComponent<ObjectResetterIfFallingBelowYPosition>();

        SetOriginalScene();

        _glowObj = GetComponent<GlowObjectCmd>();

        _portableLegs = GetComponent<PortableObjectLegs>();

        _myCrystalBall = GetComponentInChildren<CrystalBall>();

        // Bit mask holding just the no-placement zone layer, used by the carried-state overlap
        // check.
        _zoneWhereObjectsCantBePlacedLayerMask = 1 << LayerMask.NameToLayer(LayerManager.ZONE_WHERE_OBJECTS_CANT_BE_PLACED_LAYERMASK);
        if (Player_Manager.Instance != null) _playerLayerMask = Player_Common.GetCollisionLayerMask(Player_Manager.Instance.gameObject.layer);

        // Cached here because CarryOffset may change later, for example through
        // WallClippingAvoider.
        CarryOffsetMagnitude = CarryOffset.magnitude;
    }

    private void SetOriginalScene()
    {
        // The warning is only a hint; the scene is recorded either way.
        if (transform.parent == null) Debug.LogWarning($"ERROR. {this.name} has no parent! Consider putting it under 'Interactables' object!", this);
        _originalScene = gameObject.scene;
    }

    private void SetupOverlapCollider()
    {
        if (OverlapCollider == null) return;
        // The collider is turned off so it never collides; only its shape, pose and scale are used
        // for queries.
        OverlapCollider.enabled = false;
        _overlapColliderTransform = OverlapCollider.transform;

        Type colliderType = OverlapCollider.GetType();

        if (colliderType.Equals(typeof(BoxCollider)))
        {
            _overlapType = OverlapType.Box;
            // Example: a box of size (2,1,1) gives half extents (1,0.5,0.5). With a lossy scale of
            // (0.5,1,2) this becomes (0.5,0.5,1).
            _overlapMeasurements = ((BoxCollider) OverlapCollider).size * 0.5f;
        } else if (colliderType.Equals(typeof(SphereCollider)))
        {
            _overlapType = OverlapType.Sphere;
            _overlapMeasurements = ((SphereCollider) OverlapCollider).radius * Vector3.one;
        }
        else
        {
            // In this case the type stays NaN and the measurements stay zero, so IsOverlapping
            // reports no overlap.
            Debug.Log(gameObject.name + " is assigned a wrong overlap collider! Please choose a BoxCollider or SphereCollider!");
        }

        // Scaling by lossyScale makes queries match the collider's world size. For a sphere of
        // radius 0.5 scaled (2,1,1) this gives (1,0.5,0.5), and IsOverlapping uses only x, so the
        // radius is 1.
        _overlapMeasurements = new Vector3(_overlapMeasurements.x * _overlapColliderTransform.lossyScale.x, 
            _overlapMeasurements.y * _overlapColliderTransform.lossyScale.y,
            _overlapMeasurements.z * _overlapColliderTransform.lossyScale.z);
    }

    public void DetachOnRespawning(Vector3 position)
    {
        StartCoroutine(LetGoOnRespawning(position));
    }

    private IEnumerator LetGoOnRespawning(Vector3 position)
    {
        // Detach must run first. Its LetGo re-enables physics, which the next two lines then
        // suspend.
        Detach();
        Rigidbody.isKinematic = true;
        Rigidbody.useGravity = false;
        // Lifts the object by half its collider height so it rests on the target point. Example:
        // extents.y 0.3 at (0,1,0) places it at (0,1.3,0).
        Transform.position = position + new Vector3(0, Collider.bounds.extents.y, 0);
        // Physics stays off for 0.2 seconds so the teleported object does not fall or get pushed
        // before settling.
        yield return new WaitForSeconds(0.2f);
        Rigidbody.isKinematic = false;
        Rigidbody.useGravity = true;
    }

    protected virtual void Update()
    {
        // While loose and moving, the original kinematic flag and constraints are put back every
        // frame.
        if (!Carried && Rigidbody != null && Rigidbody.velocity != Vector3.zero) StayGrounded();

        // The ground check runs only between a release and the first ground hit.
        if (!SkipGroundCheck  &&  !Carried  &&  wasLetGo)
        {
            RaycastHit hit;
            if (GroundCheck(out hit))
            {
                IsGrounded  = true;
                wasLetGo    = false;
                // IsGrounded was just set true, so this always takes the MovingObject branch,
                // parenting to the hit object if it has one.
                CheckForMovingObject(hit);
            }
        }

        // Zone feedback and beam vibration are evaluated only while the object is held.
        if (Carried)
        {
            CheckIfInsideZoneWhereObjectCannotBePlaced();
            HighestBeamDangerValue = GetBeamDangerValue();
            VibrateController(HighestBeamDangerValue, HighestBeamDangerValue);
        }
    }

    private void CheckIfInsideZoneWhereObjectCannotBePlaced()
    {
        bool previousValue = IsInsideZoneWhereObjectCannotBePlaced;
        IsInsideZoneWhereObjectCannotBePlaced = IsObjectOverlapping(_zoneWhereObjectsCantBePlacedLayerMask, 
            _zoneCollidersWhereObjectCannotBePlacedBuffer, 
            QueryTriggerInteraction.Collide);
        // Feedback objects are toggled only when the zone state changes, not every frame.
        if (previousValue != IsInsideZoneWhereObjectCannotBePlaced)
        {
            ToggleCanPlaceDownFeedback(IsInsideZoneWhereObjectCannotBePlaced);
        }
    }

    private void ToggleCanPlaceDownFeedback(bool insideZoneWhereObjectCannotBePlaced)
    {
        for (int i = 0; i < GameObjectsToToggleWhenInsideZoneWhereObjectCannotBePlaced.Count; i++)
        {
            // Feedback objects are shown outside a no-placement zone and hidden inside one.
            GameObjectsToToggleWhenInsideZoneWhereObjectCannotBePlaced[i].SetActive(!insideZoneWhereObjectCannotBePlaced);
        }
    }

    private float GetBeamDangerValue()
    {
        // Returns the largest DangerAmount among the crystal ball's beams, or 0 when there is no
        // ball or no beam. Example: beams at 0.2 and 0.7 give 0.7.
        float highestDangerValue = 0f;
        if(_myCrystalBall != null)
        {
            foreach (BeamConnector beam in _myCrystalBall.ConnectedBeams)
            {
                if (beam.DangerAmount > highestDangerValue) highestDangerValue = beam.DangerAmount;
            }
        }
        return highestDangerValue;
    }

    private void VibrateController(float dangerValueLeft, float dangerValueRight)
    {
        // The same value drives both motors. VibrationManager checks VibrationEnabled again before
        // passing it on.
        if (Carried && Player_Manager.Instance.Common.VibrationManager.VibrationEnabled)
            Player_Manager.Instance.Common.VibrationManager.PhotonConnectorVibration(dangerValueLeft, dangerValueRight);
    }

    private bool CheckIfInstantiatedValuesAreStillTheSame()
    {
        // Assigned before the checks so the log messages can name the object.
        Transform = transform;

        if (CarryAnchor == null)
        {
            Debug.Log("Portable object '" + Transform + "' missing an anchor. Reinstantiate!");
            return false;
        }

        if (Rigidbody == null)
        {
            Debug.Log("Portable object '" + Transform + "' missing or lost reference to rigidbody. Reinstantiate!");
            return false;
        }

        if (Collider == null)
        {
            Debug.Log("Portable object '" + Transform + "' missing or lost reference to collider. Reinstantiate!");
            return false;
        }

        // Only reached when anchor, rigidbody and collider are all present.
        _originallyKinematic = Rigidbody.isKinematic;

        return true;
    }

    [InspectorButton]
    [InspectorOrder(0)]
    [InspectorTooltip("Move object to where you want it to be in the player's view frustrum and hit \"Instantiate\".")]
    public void InstantiateObject()
    {
        Transform = transform;
        _originalParent = Transform.parent;
        // A parent that is the player itself is treated as no parent, so pressing this twice does
        // not leave the object under the player.
        if (_originalParent == null || _originalParent.GetComponent<Player_Manager>() != null) _originalParent = null;


        Player_Manager player = FindObjectOfType<Player_Manager>();
        if (player == null)
        {
            Debug.Log("No player in the scene! Can't make anchor without a player!");
            return;
        }

        // Temporary parenting to the player; the anchor is positioned from this parent below.
        Transform.parent = player.transform;

        if (CarryAnchor == null) CarryAnchor = new GameObject().transform;
        CarryAnchor.name = "CarryAnchor";

        // Parenting first lets the anchor's rotation copy the object's rotation exactly.
        CarryAnchor.parent = Transform; //Necessary to make sure the localEulerAngles are set equal

        CarryAnchor.position = Transform.parent.position;
        CarryAnchor.rotation = Transform.rotation;     

        //Calculate the desired carryOffset, while freeing CarryAnchor before setting it back to be a child of the player
        //  at the beginning (to avoid rotation & position of new objects being changed).
        CarryOffset = -Transform.InverseTransformPoint(CarryAnchor.position);

        Rigidbody = Transform.GetComponent<Rigidbody>();

        if (Collider == null) Collider = Transform.GetComponentInChildren<Collider>();

        _originalLayer = this.gameObject.layer;

        // Restores the parent recorded above, undoing the temporary parenting to the player.
        Transform.parent = _originalParent;
    }

    public virtual void PickUp()
    {
        // Records the spot the object is lifted from as its last legal position for the falling
        // resetter.
        if(_objectResetterIfFallingBelowYPosition != null)
            _objectResetterIfFallingBelowYPosition.SetLastLegalPosition(_transform.position, _transform.rotation);
            
        Carried = true;
        // Kinematic and gravity-free while carried, so the carrying code can position it without
        // physics.
        SetRigidbody(false);
        ToggleCollisionWithPlayer(Carried);

        if (TriggerOnPickup != null) TriggerOnPickup.Trigger(false);
        if (_glowObj != null)
        {
            // Glow is hidden while held and shown again in LetGo.
            _glowObj.DeactivateGlow();
        }
    }

    public virtual void Detach()
    {
        // Only a carried object is released; the release has zero velocity.
        if (!Carried) return;
        LetGo(Vector3.zero);
    }

    private void ToggleCollisionWithPlayer(bool pickedUp)
    {
        // True ignores collisions with the player's collider; false turns them back on.
        Physics.IgnoreCollision(Collider, Player_Manager.Instance.Common.PlayerCollider, pickedUp);
        // The collider becomes a trigger only while carried, and only if the flag allows it.
        Collider.isTrigger = pickedUp && ColliderShouldBeTriggerWhenPickedUp;
        gameObject.layer = _originalLayer;
    }

    public virtual bool LetGo(Vector3 velocity)
    {
        // Carried is cleared first so ToggleCollisionWithPlayer below receives false and restores
        // collisions.
        Carried = false;

        SetRigidbody(true);
        Rigidbody.velocity = velocity;
        ToggleCollisionWithPlayer(Carried);
        // Re-arms the ground check in Update, which then finds ground and may attach to a
        // MovingObject.
        wasLetGo = true;
        SetCorrectParent();
        // Runs after re-parenting, because only an object left at root level is moved back to its
        // original scene.
        SetCorrectScene();

        if (_glowObj != null) _glowObj.ActivateGlow();

        // This base version always reports success.
        return true;
    }
    private void SetRigidbody(bool rigidbodyEnabled)
    {
        if (Rigidbody != null)
        {
            // Enabled means dynamic with gravity; disabled means kinematic without gravity.
            Rigidbody.useGravity = rigidbodyEnabled;
            Rigidbody.isKinematic = !rigidbodyEnabled;
        }
    }

    public virtual bool LetGo(Vector3 velocity, Transform playerTran)
    {
        // Example: velocity zero, forward (0,0,1) and ThrowForce 0.1 give a release velocity of
        // (0,0,0.1).
        Vector3 tempVelocity = velocity + playerTran.forward * ThrowForce;
        return LetGo(tempVelocity);
    }

    private void StayGrounded()
    {
        Rigidbody.isKinematic = _originallyKinematic;
        Rigidbody.constraints = _originalRigidConstraints;
    }

    public virtual bool GetCanLetGoOfObject()
    {
        // The base class never blocks a release.
        return true;
    }

    protected Vector3 GetOverlapBoxScale()
    {
        // Half of the overlap box's lossy scale, or (0.5,0.5,0.5) when no box is set.
        return (_overlapBox != null ? _overlapBox.lossyScale :  Vector3.one) * 0.5f;
    }

    protected bool IsObjectOverlapping(int layerMask, Collider[] buffer, QueryTriggerInteraction triggerInteraction)
    {
        // With no overlap collider there is nothing to test, so the result is false.
        if (_overlapColliderTransform == null) return false;
        // Always a box query built from the cached measurements. The buffer's length caps the
        // number of hits, and any hit counts.
        return Physics.OverlapBoxNonAlloc(_overlapColliderTransform.position, _overlapMeasurements, buffer, 
            _overlapColliderTransform.rotation, layerMask, triggerInteraction)
            > 0;
    }

    public void DisablePortableObject()
    {
        Rigidbody.useGravity = false;
        Rigidbody.isKinematic = true;
        Collider.isTrigger = true;
        // Disabling the component also runs OnDisable, which removes it from ALL_PORTABLES.
        enabled = false;
    }

    public bool IsOverlapping()
    {
        if (_overlapType == OverlapType.NaN) return false;

        // Every layer except those in LayersToIgnore is tested; triggers are ignored.
        LayerMask mask = ~LayersToIgnore;

        Collider[] collidedColliders;

        if (_overlapType == OverlapType.Box)
        {
            collidedColliders = Physics.OverlapBox(_overlapColliderTransform.position, _overlapMeasurements,
                _overlapColliderTransform.rotation, mask, QueryTriggerInteraction.Ignore);
        }
        else
        {
            collidedColliders = Physics.OverlapSphere(_overlapColliderTransform.position, _overlapMeasurements.x, mask, QueryTriggerInteraction.Ignore);
        }

        if (collidedColliders.Length == 0) return false;

        // An empty ignore set means any hit counts. Otherwise a hit counts only if at least one
        // collider is outside the set.
        if (CollidersToIgnore.Count == 0) return true;

        foreach (var collider in collidedColliders)
        {
            if (CollidersToIgnore.Contains(collider)) continue;
            return true;
        }

        return false;
    }

    public bool GroundCheck()
    {
        if (_portableLegs != null)
        {
            // Legs are checked first, so an object with legs that are not all grounded fails even
            // when SkipGroundCheck is set.
            if (!_portableLegs.AllLegsAreGrounded) return false;
        }

        if (SkipGroundCheck) return true;
        RaycastHit hit;
        return GroundCheck(out hit);
    }

    private bool GroundCheck(out RaycastHit hitObject)
    {
        // Casts against every layer except the one named ShrinkLayer.
        int  layerMask = ~(1 << LayerMask.NameToLayer("ShrinkLayer"));

        // Every call clears IsGrounded; only the caller in Update sets it back to true on a hit.
        IsGrounded = false;

        float sphereCastRadius;
        float sphereMaxDistance;

        switch (Collider)
        {
            case BoxCollider boxCollider:
                Vector3 size = boxCollider.size;
                // Uses the unscaled local size. Example: size (1,2,0.6) gives a radius of
                // 0.6*0.5*0.9 = 0.27 and a distance of 1 - 0.27 + 0.02 + 1 = 1.75.
                sphereCastRadius = Mathf.Min(size.x, size.z) * 0.5f * 0.9f;
                sphereMaxDistance = (size.y * 0.5f) - sphereCastRadius + GROUND_CHECK_DISTANCE + 1f;
                break;

            case SphereCollider sphereCollider:
                float radius = sphereCollider.radius;
                sphereCastRadius = radius * 0.9f;
                // Example: radius 0.5 gives a cast radius of 0.45 and a distance of 0.5 - 0.45 +
                // 0.02 + 1 = 1.07.
                sphereMaxDistance = radius - sphereCastRadius + GROUND_CHECK_DISTANCE + 1f;
                break;

            default:
                // Colliders other than box and sphere never count as grounded.
                hitObject = new RaycastHit();
                return false;
        }

        // Casts from the object's pivot along its own down axis, so a tilted object casts at an
        // angle.
        if (Physics.SphereCast(_transform.position, sphereCastRadius, -_transform.up, out hitObject, sphereMaxDistance, layerMask, QueryTriggerInteraction.Ignore))
        {
            return true;
        }

        return false;
    }

    private void CheckForMovingObject(RaycastHit hitInfo)
    {
        if (IsGrounded) SetGroundedToMovingObject(GetMovingObject(hitInfo));
        else SetGroundedToMovingObject(null);
    }

    private static MovingObject GetMovingObject(RaycastHit hitInfo)
    {
        return hitInfo.transform.GetComponent<MovingObject>();
    }

    private void SetGroundedToMovingObject(MovingObject movingObject)
    {
        if (movingObject == null)
        {
            SetCorrectParent();
            _transform.localScale = Vector3.one; //Fixes it when moving and setting it down and it has changed localscale
            MyMovingObject = null;
        }
        else
        {
            // Parenting to the moving object makes the placed object ride along with it.
            _transform.parent = movingObject.transform;
            MyMovingObject = movingObject;
        }
    }

    private void DisableRigidbodyIfNoParent()
    {
        if (_transform.parent == null)
        {
            Debug.Log(string.Format("{0} has no parent - disabling rigid body (to prevent infinite falling down)", gameObject.name), this);
            SetRigidbody(false);
        }
    }

    private void SetCorrectParent()
    {
        // Both branches assign _originalParent, null included.
        if(_originalParent != null)
        {
            _transform.parent = _originalParent;
        }
        else
        {
            _transform.parent = null;
        }
    }

    private void SetCorrectScene()
    {
        // Unity moves only root objects between scenes, so a parented object stays where its
        // parent is.
        if (transform.root == transform)
        {
            SceneManager.MoveGameObjectToScene(gameObject, _originalScene);
        }
    }

    public string ToDebugString()
    {
        string debugInfo = string.Format("[{0}] @ {1}", this.name, this.transform.position);
        if (this.transform.parent != null)
        {
            string debugInfoParent = string.Format(" with parent [{0}] @ {1}", this.transform.parent.gameObject.name, this.transform.parent.position);
            debugInfo += debugInfoParent;
        }
        return debugInfo;
    }

    public static void DetachAllPortables()
    {
        // Detach releases only carried objects and does not change list membership, so indexing
        // through the list stays valid.
        for (int i = 0; i < ALL_PORTABLES.Count; i++)
        {
            ALL_PORTABLES[i].Detach();
        }
    }
}
