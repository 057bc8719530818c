/*
 * Times scene loading by storing the real time at a begin event and logging the elapsed seconds at
 * the matching end event. The most recently enabled instance becomes the static Instance.
 */
using UnityEngine;

//Logs how long the performance events it is told about take (scene loading).
public class PerformanceLogger : MonoBehaviour
{
    public static PerformanceLogger Instance;
    public bool UsePerformanceLogger = true;

    private float _sceneLoadingBeginTime = -1f;

    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        if (Instance == this) { Instance = null; }
    }

    public void ReportEvent(PerformanceEventType type)
    {
        switch (type)
        {
            case PerformanceEventType.SceneLoadingBegin:
                _sceneLoadingBeginTime = Time.realtimeSinceStartup;
                break;
            case PerformanceEventType.SceneLoadingEnd:
                // -1 means no begin is pending, so an end without one logs nothing. Example: begin
                // at 12.0 s and end at 15.25 s logs 3.25 seconds.
                if (_sceneLoadingBeginTime < 0f) { break; }
                CustomDebug.Log(string.Format("Scene loading took {0:0.00} seconds", Time.realtimeSinceStartup - _sceneLoadingBeginTime), DebugType.Optimization);
                _sceneLoadingBeginTime = -1f;
                break;
        }
    }
}
