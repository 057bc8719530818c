/*
 * Portable light that changes the range of its child lights depending on whether it is carried and
 * whether anything lies beneath it. Without ground checking, picking it up switches to the
 * off-ground range and letting go restores the on-ground range. With ChecksGround set, each Update
 * tests an overlap box under the object. It applies a new range only when the carried state or the
 * ground result changes from the previous frame.
 */
using UnityEngine;
using FullInspector;
using System.Collections.Generic;

public class PortableLight : PortableObject
{
    ////////////// Portable Lights Specific //////////////

    [InspectorDivider]
    [InspectorHeader("Portable Light stuff:")]
    /// <summary>
    ///  If enabled, when the object is being carried it's light turns off
    /// </summary>
    public bool TurnsOffWhenCarried;

    /// <summary>
    /// Update looks only at this flag, so ground detection runs even when TurnsOffWhenCarried is
    /// false; the inspector merely hides the option.
    /// </summary>
    [InspectorShowIf("TurnsOffWhenCarried")]
    [InspectorIndent]
    public bool ChecksGround;

    [InspectorIndent]
    [InspectorShowIf("ChecksGround")]
    public Transform GroundChecker;

    /// <summary>
    /// When the light is not on the ground while being carried, this is the light intensity range
    /// </summary>
    [InspectorShowIf("ChecksGround")]
    [InspectorIndent]
    public float RangeWhenOffGround = 1.0f;
    /// <summary>
    /// When the light is on the ground while being carried, this is the light intensity range
    /// </summary>
    [InspectorShowIf("ChecksGround")]
    [InspectorIndent]
    public float RangeWhenOnGround = 5.0f;

    private List<Collider> _colsInChildren = new List<Collider>();
    /// <summary>
    /// Both previous-state flags start false, so an uncarried light with nothing beneath it on the
    /// first frame sees no change and keeps its inspector ranges.
    /// </summary>
    private bool _prevColUnderObj;
    private bool _prevCarried;
    private Light[] _lightsInChildren;

    protected override void Start()
    {
        base.Start();
        // Collects the object's own colliders so the ground box does not count the object itself
        // as ground.
        _colsInChildren.Add(GetComponent<Collider>());

        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            _colsInChildren.Add(c);
        }

        _lightsInChildren = GetComponentsInChildren<Light>();
    }

    public override void PickUp()
    {
        base.PickUp();

        if (TurnsOffWhenCarried && ChecksGround == false)
        {
            ToggleChildrenLights(false);
        }
    }

    public override bool LetGo(Vector3 velocity)
    {
        if (TurnsOffWhenCarried && ChecksGround == false)
        {
            ToggleChildrenLights(true);
        }

        return base.LetGo(velocity);
    }

    protected override void Update()
    {
        base.Update();

        if (ChecksGround)
        {
            HandleGroundDetection();
        }
    }


    ///////// Portable Light Specific ////////////

    void HandleGroundDetection()
    {
        bool colUnderObj = CheckForCollisionsUnderObject();

        // Acts only on a change, so ranges are not rewritten every frame.
        if (Carried != _prevCarried || colUnderObj != _prevColUnderObj)
        {
            if (!Carried)
            {
                if (!colUnderObj)
                    ToggleChildrenLights(false);
                else
                    ToggleChildrenLights(true);
            }
            else
            {
                // While carried, the light always uses the off-ground range, whatever lies beneath
                // it.
                ToggleChildrenLights(false);
            }
        }
        _prevCarried = Carried;
        _prevColUnderObj = colUnderObj;
    }

    bool CheckForCollisionsUnderObject()
    {
        // Half extents are half the GroundChecker's scale, so the box matches the wire cube drawn
        // in OnDrawGizmos.
        Collider[] cols = 
            Physics.OverlapBox(
            this.GroundChecker.position, 
            this.GroundChecker.localScale / 2, 
            this.GroundChecker.rotation, 
            _playerLayerMask);

        List<Collider> colContacts = new List<Collider>();
        foreach (Collider c in cols)
        {
            if (!_colsInChildren.Contains(c))
            {
                colContacts.Add(c);
            }
        }

        if (colContacts.Count > 0)
        {
            // Returns false while carried, even when colliders overlap the box.
            if (!Carried)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the range rather than enabling or disabling lights: true applies RangeWhenOnGround and
    /// false applies RangeWhenOffGround.
    /// </summary>
    void ToggleChildrenLights(bool enable)
    {
        if (_lightsInChildren.Length < 1)
            return;

        foreach (Light light in _lightsInChildren)
        {
            if (enable)
            {
                light.range = RangeWhenOnGround;
            }
            else
            {
                light.range = RangeWhenOffGround;
            }
        }
    }

    void OnDrawGizmos()
    {
        if (GroundChecker != null && TurnsOffWhenCarried && ChecksGround)
        {
            Gizmos.DrawWireCube(GroundChecker.position, GroundChecker.localScale);
        }
    }
}
