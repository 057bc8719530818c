/// <summary>
/// An object that shows its state in DebugChanger's debug text.
/// </summary>
public interface IDebugObservable
{
    string ToDebugString();
}
