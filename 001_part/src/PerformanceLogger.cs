using UnityEngine;

//Logs how long the performance events it is told about take (scene loading).
public class PerformanceLogger : MonoBehaviour
{
    public static PerformanceLogger Instance;
    public bool UsePerformanceLogger = true;

    private float _sceneLoadingBeginTime;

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
                Debug.Log(string.Format("[Performance] Scene loading took {0:0.00} seconds", Time.realtimeSinceStartup - _sceneLoadingBeginTime));
                break;
        }
    }
}
