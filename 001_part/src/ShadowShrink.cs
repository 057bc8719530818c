/*
 * Makes an object shrink and freeze while no light reaches it. Each frame, Update asks
 * LightChecker whether any light in LightCollider.AllLights lights the object's check point. Hits
 * on the object's own colliders count as reaching it, and an object that is HitByBeam counts as
 * dark. That verdict drives the uniform scale of Scaler, whether LightCheckCollider is enabled,
 * and whether the Rigidbody falls or is frozen. Enabled instances register their colliders and
 * those colliders' GameObjects in static dictionaries, so other code can map a hit collider back
 * to its ShadowShrink.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class ShadowShrink : MonoBehaviour
{
    public static Dictionary<GameObject, ShadowShrink> AllShrinkables = new Dictionary<GameObject, ShadowShrink>();
    public static Dictionary<Collider, ShadowShrink> ColliderToShrinkable = new Dictionary<Collider, ShadowShrink>();
    static HashSet<ShadowShrink> _shrinkables = new HashSet<ShadowShrink>();
    static Stopwatch watch = new Stopwatch();
    /// <summary>
    /// While false, all stopwatch methods return at once.
    /// </summary>
    static bool _useStopWatch = false;

    public bool IsStatic = true;
    public bool HitByBeam
    {
        get
        {
            return _hitByBeam;
        }
        set
        {
            _hitByBeam = value;
        }
    }
    public Transform Scaler, GraphicsTransform;
    public Collider LightCheckCollider;

    [Tooltip("If this is NULL, we use 'LightCheckCollider' instead ")]
    public Transform SpecificPointToCheck;
    int LightCheckColliderLayer;

    public Collider ShrinkCollider;
    int ShrinkColliderLayer;
    float _rigidbodyDefaultAngularDrag = 0.05f;

    ShadowFinder _shadowFinder;
    Transform _transform;
    bool _hitByBeam;
    Rigidbody _rigidBody;
    float _rigidbodyDefaultDrag;

    public bool IgnoreRaycasts
    {
        set
        {
            if (value)
            {
                // Layer 2 is Unity's built-in Ignore Raycast layer; false restores the layers
                // saved in Awake.
                LightCheckCollider.gameObject.layer = 2;
                ShrinkCollider.gameObject.layer = 2;
            }
            else
            {
                LightCheckCollider.gameObject.layer = LightCheckColliderLayer;
                ShrinkCollider.gameObject.layer = ShrinkColliderLayer;
            }
        }
    }

    HashSet<GameObject> _colliderGameObjects = new HashSet<GameObject>();

    HashSet<Light> _staticLights = new HashSet<Light>();
    HashSet<Light> _relevantLights = new HashSet<Light>();

    protected void Awake()
    {
        _shadowFinder = FindObjectOfType<ShadowFinder>();
        _transform = transform;
        _rigidBody = GetComponent<Rigidbody>();
        if (_rigidBody != null)
        {
            _rigidbodyDefaultDrag = _rigidBody.drag;
            // Saved so that SetRigidbody can restore them after setting infinite drag in the dark.
            _rigidbodyDefaultAngularDrag = _rigidBody.angularDrag;
        }

        if (Scaler == null)
        {
            Scaler = _transform;
        }

        LightCheckColliderLayer = LightCheckCollider.gameObject.layer;
        ShrinkColliderLayer = ShrinkCollider.gameObject.layer;

        // Ray hits on these objects count as reaching this object rather than blocking it.
        _colliderGameObjects.Add(ShrinkCollider.gameObject);
        _colliderGameObjects.Add(LightCheckCollider.gameObject);
        _colliderGameObjects.Add(gameObject);

        // ID is the number of instances enabled when this one woke; the stopwatch treats ID 0 as
        // the first to update and Count-1 as the last.
        ID = _shrinkables.Count;
        AutomaticallySetScaleOfColliders();
    }

    private void OnEnable()
    {
        AssignStaticHashSetStuff(true);
    }

    private void OnDisable()
    {
        AssignStaticHashSetStuff(false);
    }

    private void AssignStaticHashSetStuff(bool add)
    {
        if (add)
        {
            // Dictionary.Add throws on a duplicate key, so the two colliders need separate
            // GameObjects, and an instance cannot be registered twice without a disable in
            // between.
            AllShrinkables.Add(LightCheckCollider.gameObject, this);
            AllShrinkables.Add(ShrinkCollider.gameObject, this);
            ColliderToShrinkable.Add(LightCheckCollider, this);
            ColliderToShrinkable.Add(ShrinkCollider, this);
            _shrinkables.Add(this);
        }
        else
        {
            AllShrinkables.Remove(LightCheckCollider.gameObject);
            AllShrinkables.Remove(ShrinkCollider.gameObject);
            ColliderToShrinkable.Remove(LightCheckCollider);
            ColliderToShrinkable.Remove(ShrinkCollider);
            _shrinkables.Remove(this);
        }
    }

    private void AutomaticallySetScaleOfColliders()
    {
        if (GraphicsTransform == null)
            return;
        // Both colliders take the graphics scale so they match the visible object.
        LightCheckCollider.gameObject.transform.localScale = GraphicsTransform.localScale;
        ShrinkCollider.gameObject.transform.localScale = GraphicsTransform.localScale;
    }

    #region Scaling Gameobject and rigidbody
    void Update()
    {
        BeginStopWatch();
        DisableIfSomethingIsMissing();
        // DisableIfSomethingIsMissing may have set enabled to false; the rest of this frame is
        // skipped, and Unity stops calling Update.
        if (!enabled) return;

        // Being hit by the beam overrides any light.
        bool inLight = CheckIfInLight() && !_hitByBeam;

        AdjustSize(inLight);
        SetCollider(inLight);
        SetRigidbody(inLight);
        EndStopWatch();
        CountTimeForStopWatch();
    }

    private void BeginStopWatch()
    {
        if (!_useStopWatch)
        {
            return;
        }
        if (ID == 0) //0 = first ShadowShrink to update
        {
            _totalTime = 0;
            watch = new Stopwatch();
            watch.Start();
        }
    }

    private void EndStopWatch()
    {
        if (!_useStopWatch)
        {
            return;
        }
        if (ID == _shrinkables.Count - 1) //This is the last ShadowShrink to update
        {
            watch.Stop();
        }
    }

    

    int ID;
    float _totalTime;
    private void CountTimeForStopWatch()
    {
        if (!_useStopWatch)
        {
            return;
        }
        _totalTime += (watch.ElapsedMilliseconds * 1000);
    }

    private void DisableIfSomethingIsMissing()
    {
        bool somethingIsMissing = false;

        if (_shadowFinder == null)
        {
            Debug.LogError(gameObject.name + " needs a ShadowFinder");
            somethingIsMissing = true;
        }

        if (LightCheckCollider == null)
        {
            Debug.LogError(gameObject.name + " needs a collider");
            somethingIsMissing = true;
        }

        if (somethingIsMissing)
        {
            enabled = false;
        }
    }

    private void AdjustSize(bool inLight)
    {
        // Reads only x and writes a uniform scale. The Lerp eases toward 1 when lit or 0.1 when
        // dark: from 1 in the dark with deltaTime 0.02, t is 0.1 and the scale becomes 0.91.
        float scale = Scaler.localScale.x; //y = x = z in scale
        float newTarget = inLight ? 1f : 0.10f;
        Scaler.localScale = Mathf.Lerp(scale, newTarget, Time.deltaTime * 5f) * Vector3.one;
    }

    private void SetRigidbody(bool inLight)
    {
        if (_rigidBody == null) return;

        _rigidBody.useGravity = inLight;
        // In the dark the body is kinematic, has no gravity and has infinite drag, so it stays
        // put; in light the saved values return.
        _rigidBody.isKinematic = !inLight;
        _rigidBody.drag = inLight ? _rigidbodyDefaultDrag : Mathf.Infinity;
        _rigidBody.angularDrag = inLight ? _rigidbodyDefaultAngularDrag : Mathf.Infinity;
    }

    private void SetCollider(bool value)
    {
        // The light-check collider is active only while the object is lit.
        LightCheckCollider.enabled = value;
    }
    #endregion

    #region Check if in light

    private bool CheckIfInLight()
    {
        // Clearing and refilling the same set avoids a new allocation each frame, and copying
        // AllLights into it drops duplicate entries.
        _relevantLights.Clear();
        _relevantLights.UnionWith(LightCollider.AllLights);
        return CheckIfInLight(_relevantLights);
    }

    private bool CheckIfInLight(HashSet<Light> lights)
    {
        // With no lights the object is dark.
        if (lights.Count < 1) return false;

        foreach (var light in lights)
        {
            // Stops at the first light that reaches the object; HashSet order is not defined, so
            // which light that is can vary.
            if (CheckIfInLight(light))
            {

                return true;
            }
        }

        return false;
    }

    Light _lastLight;
    private bool CheckIfInLight(Light light)
    {
        // A null entry is logged and counted as not lighting, and the loop moves on.
        if (light == null)
        {
            Debug.LogError("Light is null! Removing from list", this);
            return false;
        }

        // The object's own position is used unless SpecificPointToCheck is set.
        Transform posToCheck = _transform;
        if (SpecificPointToCheck != null)
        {
            posToCheck = SpecificPointToCheck;
        }

        if (LightChecker.CheckIfGameObjectIsInLight(light, _colliderGameObjects, posToCheck.position, _shadowFinder.ObjectsToHitLayerMask))
        {
            _lastLight = light;
            return true;
        }

        return false;
    }

    #endregion
}
