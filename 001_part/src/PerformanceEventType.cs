/// <summary>
/// Events reported to the PerformanceLogger through CustomDebug.ReportEvent.
/// </summary>
public enum PerformanceEventType
{
    SceneLoadingBegin,
    SceneLoadingEnd
}
