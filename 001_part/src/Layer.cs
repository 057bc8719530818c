/// <summary>
/// Layer indices the code compares GameObject.layer against.
/// </summary>
public enum Layer
{
    Default = 0
}
