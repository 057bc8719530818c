/*
 * Casts rays down at a centre point under the player and at a ring of points around it, and tests
 * each ground hit against the static and then the dynamic lights that LightCollider lists. Update
 * stores whether every point is in shadow and whether the player stands in dynamic light only.
 * On-demand calls resample the same stored points, and a static switch forces the shadow answers
 * to false.
 */
using System.Collections.Generic;
using UnityEngine;

//Samples floor points under and around the player and checks each of them against the registered lights.
public class ShadowFinder : MonoBehaviour
{
    #region Constants
    public static bool SHADOW_SINKING_DISABLED = false;
    private static readonly float RAY_START_HEIGHT = 0.5f;
    private static readonly float RAY_DISTANCE = 2f;
    private static readonly float POINT_OFFSET_FROM_GROUND = 0.05f;
    #endregion

    #region Publics
    public LayerMask ObjectsToHitLayerMask;
    public LayerMask WalkableLayers;
    public float FloorPointRadius = 0.25f;
    public int NumberOfOuterFloorPoints = 4;

    public bool AllFloorPointsAreInShadow { get; private set; }
    public bool CurrentlyStandingOnlyInDynamicLight { get; private set; }
    #endregion

    #region Privates
    /// <summary>
    /// A static copy, so that the static CheckIfGroundPointIsInShadow can use the mask; the last
    /// ShadowFinder to wake sets it for all instances.
    /// </summary>
    private static LayerMask _objectsToHitLayerMask;
    private Transform _transform;
    private List<ShadowPoint> _floorPoints = new List<ShadowPoint>();
    #endregion

    void Awake()
    {
        _transform = transform;
        _objectsToHitLayerMask = ObjectsToHitLayerMask;
    }

    void Update()
    {
        AllFloorPointsAreInShadow = AreAllFloorPointsInShadow(Vector3.zero);

        bool anyPointInDynamicLight = false;
        bool anyPointInStaticLight = false;
        foreach (ShadowPoint point in _floorPoints)
        {
            anyPointInDynamicLight |= point.Status == ShadowPointStatus.InDynamicLight;
            anyPointInStaticLight |= point.Status == ShadowPointStatus.InStaticLight;
        }
        CurrentlyStandingOnlyInDynamicLight = anyPointInDynamicLight && !anyPointInStaticLight;
    }

    #region Floor points
    public bool AreAllFloorPointsInShadow(Vector3 offset)
    {
        SampleFloorPoints(offset);
        // Sampling happens before this check, so the points and the dynamic-light flag stay
        // current even while shadow sinking is disabled.
        if (SHADOW_SINKING_DISABLED) { return false; }

        foreach (ShadowPoint point in _floorPoints)
        {
            // A point whose ray hit nothing counts as not in shadow, so standing over a gap
            // returns false.
            if (point.Status != ShadowPointStatus.InShadow) { return false; }
        }
        return true;
    }

    public bool IsPlayerInShadow(bool onlyCenterPoint)
    {
        if (SHADOW_SINKING_DISABLED) { return false; }
        if (!onlyCenterPoint) { return AreAllFloorPointsInShadow(Vector3.zero); }
        ShadowPoint point = SampleFloorPoint(_transform.position);
        return point.Status == ShadowPointStatus.InShadow;
    }

    private void SampleFloorPoints(Vector3 offset)
    {
        _floorPoints.Clear();
        Vector3 center = _transform.position + offset;
        _floorPoints.Add(SampleFloorPoint(center));
        for (int i = 0; i < NumberOfOuterFloorPoints; i++)
        {
            // With 4 outer points, the player's forward is turned by 0, 90, 180 and 270 degrees,
            // placing each point 0.25 from the centre; a count of zero leaves only the centre
            // point.
            Quaternion around = Quaternion.AngleAxis(360f * i / NumberOfOuterFloorPoints, Vector3.up);
            _floorPoints.Add(SampleFloorPoint(center + around * _transform.forward * FloorPointRadius));
        }
    }

    private ShadowPoint SampleFloorPoint(Vector3 position)
    {
        ShadowPoint point = new ShadowPoint();
        RaycastHit hit;
        // The ray starts 0.5 above the point and reaches 2 down, so ground down to 1.5 below the
        // point is found; triggers are ignored.
        if (Physics.Raycast(position + Vector3.up * RAY_START_HEIGHT, Vector3.down, out hit, RAY_DISTANCE, WalkableLayers, QueryTriggerInteraction.Ignore))
        {
            CheckIfGroundPointIsInShadow(hit, ref point);
        }
        else
        {
            point.Status = ShadowPointStatus.HitNothing;
        }
        return point;
    }

    public static bool CheckIfGroundPointIsInShadow(RaycastHit hit, ref ShadowPoint point)
    {
        // Lifted 0.05 along the surface normal, so the tested point sits just off the surface.
        Vector3 pointToCheck = hit.point + hit.normal * POINT_OFFSET_FROM_GROUND;
        point.Status = ShadowPointStatus.InShadow;

        // Static lights are tested first, so a point lit by both reports InStaticLight; each loop
        // stops at the first light that reaches the point.
        foreach (Light light in LightCollider.AllStaticLights)
        {
            if (LightChecker.CheckIfPointIsInLight(light, pointToCheck, _objectsToHitLayerMask))
            {
                point.Status = ShadowPointStatus.InStaticLight;
                return false;
            }
        }
        foreach (Light light in LightCollider.AllDynamicLights)
        {
            if (LightChecker.CheckIfPointIsInLight(light, pointToCheck, _objectsToHitLayerMask))
            {
                point.Status = ShadowPointStatus.InDynamicLight;
                return false;
            }
        }
        return true;
    }
    #endregion
}
