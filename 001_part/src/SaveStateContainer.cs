/*
 * Links one ISavable to the SaveData object that its Save and Reload calls write and read.
 */
using UnityEngine;
using FullInspector;

public class SaveStateContainer : BaseBehavior
{
    public ISavable MySavable;
    public SaveData MySaveData { get; private set; }

    public void InitializeSaveDataContainer(ISavable savable)
    {
        this.MySavable = savable;
        MySaveData = new SaveData();
    }
}
