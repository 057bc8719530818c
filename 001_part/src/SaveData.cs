using UnityEngine;

/// <summary>
/// The state one ISavable stores at a checkpoint.
/// </summary>
public class SaveData
{
    public Vector3 SavedPosition;
    public Quaternion SavedRotation = Quaternion.identity;
    public Transform SavedParent;
    public int SavedInt;
    public bool SavedBool;
    public float SavedFloat;
    public int SavedHashInt;
}
