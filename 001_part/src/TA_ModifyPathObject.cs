/*
 * Applies selected changes to one PathObject when triggered: speed, then pause, then resume, then
 * a new path system followed by InitializeInterpolation. Each step runs only if its flag is set,
 * so with both pause and resume set the resume call comes last. Nothing happens when no PathObject
 * is assigned.
 */
using FullInspector;
using UnityEngine;

public class TA_ModifyPathObject : TriggerAction
{
    public PathObject PathObjectToUse;
    public bool SetPath;
    [InspectorShowIf("SetPath")]
    public PathSystem PathSystemToUse;
    public bool SetSpeed;
    [InspectorShowIf("SetSpeed")]
    public float Speed;
    public bool PauseInterpolation;
    public bool ResumeInterpolation;

    public override float Trigger()
    {
        if (PathObjectToUse != null)
        {
            if (SetSpeed) PathObjectToUse.Speed = Speed;
            if (PauseInterpolation) PathObjectToUse.StopInterpolation();
            if (ResumeInterpolation) PathObjectToUse.ResumeInterpolation();
            if (SetPath && PathObjectToUse != null) {
                PathObjectToUse.PathSystem = PathSystemToUse;
                PathObjectToUse.InitializeInterpolation();
            }
        }
            
        return 0;
    }
}
