using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public class PathObject : BaseBehavior
{
    public PathSystem PathSystem;
    public float Speed;
    public bool OrientForward = true;
    public float SmoothTime;
    public bool Loop;
    public bool Reverse;
    public bool DestroyAtEndOfPath;
    [InspectorShowIf("DestroyAtEndOfPath")]
    public float DestroyDelayTime = 1f;

    Transform _transform;
    bool _interpolating = false;
    bool _goingBackwards;
    List<Vector3> _pathDistancePoints;
    public int CurrentPoint;
    public float LerpTime = 0;
    float _lerpWeight = 0;
    Vector3 _lastPos;
    Vector3 _curVelocity;

    void Start()
    {
        if (PathSystem == null)
            return;

        _transform = transform;
        _pathDistancePoints = PathSystem.DistancePoints;
    }

    //--------------------------Interpolation Methods------------------
    public void InitializeInterpolation()
    {
        if (PathSystem == null)
            return;

        _transform = transform;
        _pathDistancePoints = PathSystem.DistancePoints;
        CurrentPoint = 0;
        LerpTime = 0;
        _lerpWeight = 0f;
        _transform.position = PathSystem.PathPoints[0].position;
        _interpolating = true;
    }

    public void StopInterpolation()
    {
        _interpolating = false;
        if (DestroyAtEndOfPath)
        {
            var ps = GetComponentInChildren<ParticleSystem>();
            if (ps != null)
            {
                ps.Stop();
            }
     
            Destroy(gameObject,DestroyDelayTime);
        }
    }

    public void ResumeInterpolation()
    {
        _interpolating = true;
    }

    public void RemovePathObjectScript()
    {
        Destroy(this);
    }
    //------------------------ Main Loop ---------------------------

    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.J))
        {
            StopInterpolation();
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            ResumeInterpolation();
            Speed = 10;
        }
#endif
        if (PathSystem == null || _interpolating == false)
            return;

        CheckForwardInterpolation();

        if (Reverse)
        {
            CheckBackwardInterpolation();
        }
        _lastPos = _transform.position;
    }

    void CheckForwardInterpolation()
    {
        // Is there a next point and are we going forwards?
        if ((CurrentPoint < _pathDistancePoints.Count - 1) && _goingBackwards == false)
        {
            InterpolateToPoint(CurrentPoint + 1);
        }
        // Is this a looping object and are we going forwards?
        else if (Loop && _goingBackwards == false)
        {
            InterpolateToPoint(0);
        }
        // Is there no looping set and are we going forwards?
        else if (Loop == false && _goingBackwards == false)
        {
            StopInterpolation();
        }
    }

    void CheckBackwardInterpolation()
    {
        // Have we reached the end and we are reversing?
        if (CurrentPoint >= _pathDistancePoints.Count - 1)
        {
            _goingBackwards = true;
        }

        // Are we reversing and not looping from the start?
        if (_goingBackwards && CurrentPoint != 0)
        {
            if (CurrentPoint == _pathDistancePoints.Count - 1)
            {
                OrientForwardToPoint(CurrentPoint - 1);
            }
            InterpolateToPoint(CurrentPoint - 1);
        }
        // Are we going backwards and there is looping?
        else if (_goingBackwards && Loop)
        {
            CurrentPoint = 0;
            OrientForwardToPoint(CurrentPoint + 1);
            _goingBackwards = false;
        }
        //Are we going backwards with no loop and there are no more points?
        else if (_goingBackwards && CurrentPoint == 0 && !Loop)
        {
            StopInterpolation();
        }
    }

    void InterpolateToPoint(int nextPoint)
    {
        CalculateInterpolationWeight(nextPoint);

        _transform.position = Vector3.Lerp(_pathDistancePoints[CurrentPoint], _pathDistancePoints[nextPoint], _lerpWeight);

        // Only use this method if we need to orient the forward but not on the final point yet
        if (OrientForward)
        {
            Vector3 newDirection = _pathDistancePoints[nextPoint] - _transform.position;
            if (newDirection != Vector3.zero)
                _transform.forward = Vector3.SmoothDamp(_transform.forward, newDirection, ref _curVelocity, SmoothTime);
        }

        CheckNextPoint(nextPoint);
    }

    void CalculateInterpolationWeight(int nextPoint)
    {
        LerpTime += Time.deltaTime;

        float totalTime = LerpTime * Speed;

        float distanceBetweenPoints = Vector3.Distance(_pathDistancePoints[CurrentPoint], _pathDistancePoints[nextPoint]);

        _lerpWeight = totalTime / distanceBetweenPoints;

        // Check if overlapping subsequent point
        if (_lerpWeight >= 1 && CurrentPoint + 2 < _pathDistancePoints.Count - 1)
        {
            CheckNextPoint(nextPoint);
            _lerpWeight -= 1;

            LerpTime = _lerpWeight / (Speed / distanceBetweenPoints);
            totalTime = LerpTime * Speed;

            float overShootPointsDistance = Vector3.Distance(_pathDistancePoints[CurrentPoint], _pathDistancePoints[CurrentPoint + 1]);
            _lerpWeight = totalTime / overShootPointsDistance;
        }
    }

    void OrientForwardToPoint(int nextPoint)
    {

        if (OrientForward)
        {
            // Set the forward direction to the direction of travel
            _transform.forward = _pathDistancePoints[nextPoint] - _transform.position;
        }

    }

    void CheckNextPoint(int nextPointIndex)
    {
        // If we pass the point...
        if (_lerpWeight >= 1)
        {
            CurrentPoint = nextPointIndex;
            LerpTime = 0.0f;
        }
    }
}
