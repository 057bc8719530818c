/*
 * When triggered, copies its inspector settings into one Settings object and applies it to an
 * IA_RotateOverTime on each target transform, adding the component where it is missing. Targets
 * are TransformsToRotate, or the spawned objects of another trigger action when UseSpawnedObjects
 * is set. Failed validation stops the action with zero delay. Otherwise Duration is returned as
 * the delay only when UseDurationAsDelay is set and the state is not SpinForever. The gizmo draws
 * the axis using the same pivot and space choices.
 */
using System.Collections.Generic;
using System.Linq;
using FullInspector;
using UnityEngine;

public class TA_RotateOverTime : TriggerAction
{
    [InspectorHideIf("UseSpawnedObjects")]
    public List<Transform> TransformsToRotate = new List<Transform>();

    [InspectorTooltip("If 'true': Ignore 'Transforms To Rotate'. Instead use 'Trigger Action That Spawns'.")]
    public bool UseSpawnedObjects = false;

    [InspectorShowIf("UseSpawnedObjects")]
    [InspectorTooltip("Drag in here which Trigger Action you want to search through for spawned objects. Only used if 'Use Spawned Objects' is set to true.")]
    public TriggerAction TriggerActionThatSpawns;

    public bool UsePivotTransform;

    [InspectorIndent]
    [InspectorShowIf("UsePivotTransform")]
    public Transform PivotTransform;
    [InspectorShowIf("UsePivotTransform")]
    [InspectorIndent]
    public bool RotateAroundPivotTransform;

    [InspectorTooltip("Set space to rotate in.")]
    [InspectorShowIf("UsePivotTransform")]
    [InspectorIndent]
    public PivotSpace PivotRotationSpace = PivotSpace.LocalPivotSpace;

    [InspectorTooltip("Set space to rotate in.")]
    [InspectorIndent]
    [InspectorHideIf("UsePivotTransform")]
    public Space RotationSpace;

    [InspectorTooltip("Set axis to rotate around.")]
    public Vector3 Axis = Vector3.up;

    [InspectorTooltip("Set the type of rotation...\n" +
                      "<b>Time Until Rotation</b>: Set target rotation and time it takes to reach it.\n'Speed For Duration': Set speed (degrees per second) and how long it rotates.\n'Spin Forever': Set speed (degrees per second). It will spin forever (NOTHING CAN STOP IT!)")]
    public RotationType State = RotationType.RotateForDuration;

    /// <summary>
    /// The InspectorShowIf attributes below refer to this method by its name string, so it must
    /// keep this name. It hides Duration and UseDurationAsDelay for SpinForever.
    /// </summary>
    bool ShowDurationAndDelay()
    {
        return State != RotationType.SpinForever;
    }

    [InspectorName("Degrees/Speed")]
    [InspectorIndent]
    [InspectorTooltip("Degrees transform will spin around axis (per second)")]
    public float DegreesSpeed = 1.0f;

    [InspectorIndent]
    [InspectorShowIf("ShowDurationAndDelay")]
    [InspectorTooltip("Time it will take to reach target rotation -OR- time transform will spin")]
    public float Duration;

    [InspectorShowIf("ShowDurationAndDelay")]
    [InspectorTooltip("Only works if not set to 'spin forever'")]
    public bool UseDurationAsDelay;

    /// <summary>
    /// Used as the loop variable in RotateTransforms, so afterwards it holds the last transform's
    /// rotator.
    /// </summary>
    private IA_RotateOverTime _ia;
    private bool StopPreviousRotation = true;

    private bool CheckForErrors()
    {
        // Runs after spawned objects are collected, so an empty spawn list also fails here.
        if(TransformsToRotate.Count < 1)
        {
            Debug.LogError("No transforms to rotate!");
            return false;
        }
        // A zero axis normalizes to zero and gives no rotation direction.
        if(Axis.Equals(Vector3.zero))
        {
            Debug.LogError("'Axis' can't be a zero vector!", this.gameObject);
            return false;
        }
        if(UsePivotTransform && PivotTransform == null)
        {
            Debug.LogError("Pivot transform is null!");
            return false;
        }
        return true;
    }

    public override float Trigger()
    {
        // If UseSpawnedObjects is set but no spawning action is assigned, the inspector list is
        // used unchanged.
        if (UseSpawnedObjects && TriggerActionThatSpawns != null)
        {
            // Clearing first stops repeated triggers from adding transforms from earlier spawns.
            TransformsToRotate.Clear();

            List<GameObject> spawnedObjects = TriggerActionThatSpawns.SpawnedObjects.ToList();

            if (spawnedObjects.Count > 0)
            {
                foreach (GameObject spawnedObject in spawnedObjects)
                {
                    TransformsToRotate.Add(spawnedObject.transform);
                }
            }
        }

        if (!CheckForErrors())
            return 0f;

        RotateTransforms();

        // Example: RotateForDuration with Duration 3 and UseDurationAsDelay set returns 3.
        // SpinForever returns 0 whatever the duration.
        if(!UseDurationAsDelay || State == RotationType.SpinForever)
        {
            return 0;
        }
        return Duration;
    }

    /// <summary>
    /// Only enables or disables rotators that already exist; no component is added here.
    /// </summary>
    public void ToggleRotation(bool active)
    {
        foreach (Transform trans in TransformsToRotate)
        {
            if (TryGetIA(trans, out IA_RotateOverTime ia))
            {
                ia.enabled = active;
            }
        }
    }

    private void RotateTransforms()
    {
        // Built once, and the same instance is passed to every rotator.
        Settings s = ConstructSettingsFile();
        foreach (Transform trans in TransformsToRotate)
        {
            // Reusing an existing rotator means a repeated trigger reconfigures it instead of
            // adding a second component.
            if (!TryGetIA(trans, out _ia))
            {
                _ia = trans.gameObject.AddComponent<IA_RotateOverTime>();
            }

            _ia.ApplySettings(s);
        }
    }

    private bool TryGetIA(Transform trans, out IA_RotateOverTime ia)
    {
        ia = trans.GetComponent<IA_RotateOverTime>();

        return ia != null;
    }

    private void RemovePreviousRotator(Transform trans)
    {
        if(trans != null)
        {
            IA_RotateOverTime[] iaRot = trans.GetComponents<IA_RotateOverTime>();
            foreach (IA_RotateOverTime ia in iaRot)
            {
                if(ia != null)
                {
                    ia.enabled = false;
                    Destroy(ia);
                }
            }
        }
    }

    [ExecuteInEditMode]
    protected override void OnValidate()
    {
        base.OnValidate();
        // Keeps Duration non-negative in the editor, so -2 becomes 0.
        Duration = Mathf.Max(Duration, 0);
    }

    public enum Space
    {
        WorldSpace,
        LocalSpace
    }

    public enum PivotSpace
    {
        WorldSpace,
        LocalSpace,
        LocalPivotSpace
    }

    public enum RotationType
    {
        TimeUntilRotationReached,
        RotateForDuration,
        SpinForever
    }

    public class Settings
    {
        public bool UsePivotTransform;
        public Transform PivotTransform;
        public bool RotateAroundPivotTransform;
        public PivotSpace PivotRotationSpace;
        public Space RotationSpace;

        public Vector3 Axis = Vector3.up;

        public float DegreesSpeed = 1.0f;

        /// <summary>
        /// Example: Axis (0,2,0) with DegreesSpeed 45 gives (0,45,0).
        /// </summary>
        public Vector3 TargetEulerRotation { get { return Axis.normalized * DegreesSpeed; } }

        public RotationType State;
        public float Duration;
    }

    public Settings ConstructSettingsFile()
    {
        return new Settings()
        {
            UsePivotTransform = UsePivotTransform,
            PivotTransform = PivotTransform,
            RotateAroundPivotTransform = RotateAroundPivotTransform,
            PivotRotationSpace = PivotRotationSpace,
            RotationSpace = RotationSpace,
            Axis = Axis.normalized,
            State = State,
            DegreesSpeed = DegreesSpeed,
            Duration = Duration
        };
    }
    private void OnDrawGizmosSelected()
    {
        Vector3 origin = transform.position;
        Vector3 direction = Axis.normalized;

        // With a pivot, the origin moves to the pivot only when RotateAroundPivotTransform is set.
        // The direction uses the pivot's frame for LocalPivotSpace, this transform's frame for
        // LocalSpace, and stays in world space for WorldSpace.
        if (UsePivotTransform && PivotTransform != null)
        {
            if (RotateAroundPivotTransform)
            {
                origin = PivotTransform.position;
            }
            if (PivotRotationSpace == PivotSpace.LocalPivotSpace)
            {
                direction = PivotTransform.TransformDirection(direction);
            }
            else if (PivotRotationSpace == PivotSpace.LocalSpace)
            {
                direction = transform.TransformDirection(direction);
            }
        }
        else if (RotationSpace == Space.LocalSpace)
        {
            direction = transform.TransformDirection(direction);
        }

        // The direction is normalized, so the ray is one unit long.
        Debug.DrawRay(origin, direction);
    }
}
