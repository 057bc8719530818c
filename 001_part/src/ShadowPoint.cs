/// <summary>
/// A point tested by ShadowFinder, with the result of the test.
/// </summary>
public struct ShadowPoint
{
    public ShadowPointStatus Status;
}
