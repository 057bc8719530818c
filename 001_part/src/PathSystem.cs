/*
 * Builds a path of cubic Bezier segments from placed point and tangent transforms, and samples it
 * into DistancePoints for movers to follow. Each added point after the first brings two tangent
 * handles for the segment that ends at it, so segment k uses path points k and k+1 with tangents
 * 2k and 2k+1. Inspector buttons rebuild the samples and toggle or remove the handle objects.
 */
using UnityEngine;
using FullInspector;
using System.Collections.Generic;

public class PathSystem : BaseBehavior
{
    public bool PlacePoints = true;
    public KeyCode PlacePointsHotKey = KeyCode.Z;
    public GameObject PathPointObj, TangetPointObj;
    [InspectorTooltip("The granularity of the path distance calculation")]
    public float DistancePointsCount = 10;
    public List<Transform> PathPoints;
    public List<Transform> TangentPoints;
    [HideInInspector]
    public List<Vector3> DistancePoints = new List<Vector3>();
    [HideInInspector]
    [SerializeField] bool _drawPath = true;
    [HideInInspector]
    [SerializeField] bool _drawDistancePointsGizmos = false;

    [HideInInspector]
    public List<float> PathDistances = new List<float>();

    List<Vector3> _gizmoPoints = new List<Vector3>();

    public void AddNewPoint(Vector3 pointPos)
    {
        PathPoints.Add(InstantiateObject(PathPointObj, pointPos));
        int numPoints = PathPoints.Count;

        if (numPoints != 1)
        {
            // The handles sit 25% and 75% of the way from the new point back to the previous one,
            // so the first of the pair lies nearer the segment's end.
            Vector3 lerp = Vector3.Lerp(PathPoints[numPoints - 1].transform.position, PathPoints[numPoints - 2].transform.position, 0.25f);
            TangentPoints.Add(InstantiateObject(TangetPointObj, lerp));

            lerp = Vector3.Lerp(PathPoints[numPoints - 1].transform.position, PathPoints[numPoints - 2].transform.position, 0.75f);
            TangentPoints.Add(InstantiateObject(TangetPointObj, lerp));
        }
    }

    Transform InstantiateObject(GameObject objToSpawn, Vector3 pos)
    {
        var instantiatedObject = Instantiate(objToSpawn, pos, Quaternion.identity);
        var transform = instantiatedObject.transform;
        transform.parent = this.transform;
        return transform;
    }

    public Vector3 GetPoint(int curPoint, float t)
    {
        // Tangent 2k+1 lies nearer point k and tangent 2k nearer point k+1, so they are swapped
        // here to keep p1 beside the start and p2 beside the end. curPoint must be below
        // PathPoints.Count - 1.
        return GetPoint(PathPoints[curPoint].position,
                        TangentPoints[(curPoint * 2 + 1)].position,
                        TangentPoints[(curPoint * 2)].position,
                        PathPoints[curPoint + 1].position, t);
    }

    public Vector3 GetPointReverse(int curPoint, float t)
    {
        // Walks segment curPoint-1 from its end back to its start, so curPoint must be at least 1.
        // Tangent 2k-2 is the handle nearer point curPoint.
        return GetPoint(PathPoints[curPoint].position,
                        TangentPoints[(curPoint * 2 - 2)].position,
                        TangentPoints[(curPoint * 2 - 1)].position,
                        PathPoints[curPoint - 1].position, t);
    }

    Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float w)
    {
        // Cubic Bezier in Bernstein form: w = 0 returns p0, w = 1 returns p3, and w = 0.5 weights
        // the four points 1/8, 3/8, 3/8 and 1/8.
        float _w = 1 - w;
        return (_w * _w * _w) * p0
        + 3 * (_w * _w) * w * p1
        + 3 * _w * (w * w) * p2
        + (w * w * w) * p3;
    }

    [InspectorTooltip("REMEMBER TO PRESS THIS BUTTON AFTER EDITING A PATH")]
    [InspectorButton]
    public void CalculatePathDistance()
    {
        float travelDistanceMultiplyer = 1 / DistancePointsCount;

        DistancePoints.Clear();
        PathDistances.Clear();
        _gizmoPoints.Clear();

        for (int p = 0; p < PathPoints.Count - 1; p++)
        {
            // t starts at 0 and stops short of 1, so each segment's end is left to the next
            // segment's start. For example, 3 path points with a count of 10 give 2 × 10 samples
            // plus the final point appended below, 21 in all.
            for (int i = 0; i < DistancePointsCount; i++)
            {
                float dist = (travelDistanceMultiplyer * i);
                Vector3 point = GetPoint(p, dist);
                DistancePoints.Add(point);
                _gizmoPoints.Add(point);
            }
        }
        // With a single point no segment exists, and DistancePoints stays empty.
        if (PathPoints.Count > 1)
        {
            DistancePoints.Add(PathPoints[PathPoints.Count - 1].position);
        }
    }

    [InspectorButton]
    void ToggleDistancePointGizmos()
    {
        _drawDistancePointsGizmos = !_drawDistancePointsGizmos;
    }

    [InspectorButton]
    void TogglePointGizmos()
    {
        // Each handle flips its own state, so handles that start in mixed states stay mixed.
        foreach (var point in PathPoints)
            point.gameObject.SetActive(!point.gameObject.activeInHierarchy);

        foreach (var tangent in TangentPoints)
            tangent.gameObject.SetActive(!tangent.gameObject.activeInHierarchy);
    }
    [InspectorButton]
    void TogglePathLineGizmo()
    {
        _drawPath = !_drawPath;
    }

    [InspectorButton]
    void TurnOffAllGizmos()
    {
        _drawPath = false;
        _drawDistancePointsGizmos = false;
        foreach (var point in PathPoints)
            point.gameObject.SetActive(false);

        foreach (var tangent in TangentPoints)
            tangent.gameObject.SetActive(false);
    }

    [InspectorButton]
    void ClearPoints()
    {
        foreach (var item in PathPoints)
        {
            // DestroyImmediate removes the objects at once, which also works in edit mode, where
            // Destroy is not allowed.
            DestroyImmediate(item.gameObject);
        }
        foreach (var item in TangentPoints)
        {
            DestroyImmediate(item.gameObject);
        }

        PathPoints.Clear();
        TangentPoints.Clear();
    }
}
