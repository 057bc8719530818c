/// <summary>
/// An object that SceneCacheManager prepares before the scene's Awake calls.
/// </summary>
public interface IPreAwake
{
    /// <summary>
    /// This runs before the scene's Awake calls, so it must not rely on other objects having run
    /// Awake.
    /// </summary>
    bool PreAwake(int frame);
}
