/// <summary>
/// An object whose state is stored at a checkpoint and restored when the checkpoint is reloaded.
/// </summary>
public interface ISavable
{
    void Save(SaveData save);
    void Reload(SaveData save);
}
