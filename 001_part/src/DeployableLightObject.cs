/*
 * Keeps a deployable light's legs resting on the surface beneath them. Each frame, after the base
 * update, every leg casts a ray from its anchor along its cylinder's up axis. The leg then
 * stretches its cylinder and places its foot at the hit point, or at full length if the ray finds
 * nothing. The combined result backs AllLegsAreGrounded.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public class DeployableLightObject : PortableObjectLegs
{
    [InspectorDivider]
    public List<LightLeg> Legs = new List<LightLeg>();

    [SerializeField]
    public class LightLeg
    {
        public Transform LegAnchor;
        public Transform LegCylinder;
        public Transform Foot;
        public Transform Ankle;
        /// <summary>
        /// Length used only when the ray misses; the ray itself always reaches 2 units, whatever
        /// this value is.
        /// </summary>
        public float MaxLength;
    }

    private List<Collider> _colsInChildren = new List<Collider>();
    private Light[] _lightsInChildren;

    protected override void Start()
    {
        base.Start();
        _colsInChildren.Add(GetComponent<Collider>());

        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            _colsInChildren.Add(c);
        }

        _lightsInChildren = GetComponentsInChildren<Light>();
        _overlapBox = transform.Find("OverlapBox");
    }

    protected override void Update()
    {
        base.Update();
        // Runs after the base update, so the legs and the grounded flag are recomputed every
        // frame.
        FindFooting();
    }

    /// <summary>
    /// Releases without calling the base LetGo: clears Carried, enables the collider, restores
    /// _originalLayer and _originalParent, and always returns true.
    /// </summary>
    public override bool LetGo(Vector3 velocity)
    {
        Carried = false;

        if (Rigidbody != null)
        {
            Collider.enabled = true;
        }
        else
        {
            Collider.enabled = true;
        }
        

        gameObject.layer = _originalLayer;
        Transform.parent = _originalParent;

        return true;
    }

    private bool foundFooting;
    /// <summary>
    /// True only when every leg's ray hit in the latest FindFooting; with an empty Legs list it
    /// stays true, since the flag starts true and only a miss clears it.
    /// </summary>
    public override bool AllLegsAreGrounded => foundFooting;

    private void FindFooting()
    {
        RaycastHit hit;
        foundFooting = true;
        foreach (LightLeg leg in Legs)
        {
            // Triggers are ignored, so only solid colliders in _playerLayerMask within 2 units
            // count as footing.
            if (Physics.Raycast(
                leg.LegAnchor.position,
                leg.LegCylinder.up,
                out hit,
                2, _playerLayerMask,
                QueryTriggerInteraction.Ignore))
            {
                // The cylinder's Y scale is set to the hit distance, e.g. a hit 1.3 units away
                // gives localScale.y = 1.3.
                leg.LegCylinder.localScale = new Vector3(
                    leg.LegCylinder.localScale.x,
                    hit.distance,
                    leg.LegCylinder.localScale.z);
                leg.Foot.position = hit.point;
                // Tilts the foot so its up axis matches the surface normal.
                leg.Foot.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
            }
            else
            {
                leg.LegCylinder.localScale = new Vector3(
                    leg.LegCylinder.localScale.x,
                    leg.MaxLength,
                    leg.LegCylinder.localScale.z);
                // Without a hit, the foot hangs MaxLength along the cylinder's up axis, unrotated,
                // and the whole object counts as not grounded.
                leg.Foot.position = leg.LegCylinder.position + leg.LegCylinder.up * leg.MaxLength;
                leg.Foot.rotation = Quaternion.identity;

                foundFooting = false;

            }
        }
    }

    public override bool GetCanLetGoOfObject()
    {
        // Always refuses release through this check.
        return false;
    }
}
