/*
 * An integer counter that other components read, with optional bounds. SetIndex refuses values
 * outside the bounds, while AddIndex wraps or clamps them. Only Value goes into checkpoint saves.
 */
using UnityEngine;
using FullInspector;
public class Index : BaseBehavior, ISavable
{
    public int Value;
    [HideInInspector]
    public int PreviousValue;
    public bool ClampIndex;
    [InspectorShowIf("ClampIndex")]
    [InspectorIndent]
    public int MinIndex;
    [InspectorShowIf("ClampIndex")]
    [InspectorIndent]
    public int MaxIndex = 2;
    [InspectorShowIf("ClampIndex")]
    [InspectorIndent]
    public bool Wrap = true;
    public bool IndexShouldSaveWithCheckpoint = true;

    int _savedValue;

    public void SetIndex(int newValue)
    {
        if(ClampIndex)
        {
            // A rejected value leaves both Value and PreviousValue unchanged.
            if(newValue < MinIndex || newValue > MaxIndex)
            {
                Debug.LogError ("Value out of clamp bounds! Can't set index to value!");
                return;
            }
        }
        PreviousValue = Value;
        Value = newValue;
    }

    public void AddIndex(int amount)
    {
        PreviousValue = Value;
        Value += amount;
        if(ClampIndex)
        {
            if(Wrap)
            {
                Value = StaticHelperClass.Wrap(Value, MinIndex, MaxIndex);
            }
            else
            {
                // Example: bounds 0..2, Value 2 and amount 3 give 5, which is clamped to 2;
                // PreviousValue still records 2.
                Value = Mathf.Clamp(Value, MinIndex, MaxIndex);
            }
        }
    }

    public void Save(SaveData save)
    {
        if (!IndexShouldSaveWithCheckpoint)
            return;

        save.SavedInt = Value;
    }

    public void Reload(SaveData save)
    {
        if (!IndexShouldSaveWithCheckpoint)
            return;

        // PreviousValue is not restored, so it keeps whatever it held before the reload.
        Value = save.SavedInt;
    }
}
