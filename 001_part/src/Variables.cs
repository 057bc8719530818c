/*
 * Stores one bool, float and int that mechanics read and write, with optional bounds for the
 * numbers. Set methods reject out-of-range values, while Add methods apply the change and then
 * wrap or clamp it. Each numeric change first stores the old value in its Previous field. Save and
 * Reload persist the three current values but not the previous ones.
 */
using FullInspector;
using UnityEngine;

public class Variables : BaseBehavior, ISavable
{
    public enum VariableType { Bool, Float, Int }

    public bool Bool;

    [InspectorDivider]
    public float Float;
    [InspectorName("Clamp")]
    public bool ClampFloat = false;
    [InspectorIndent]
    [InspectorName("Min")]
    [InspectorShowIf("ClampFloat")] public int MinFloat = 0;
    [InspectorIndent]
    [InspectorName("Max")]
    [InspectorShowIf("ClampFloat")] public int MaxFloat = 2;
    [InspectorIndent]
    [InspectorName("Wrap")]
    [InspectorShowIf("ClampFloat")] public bool WrapFloat = true;

    [InspectorDivider]
    public int Int;
    [InspectorName("Clamp")]
    public bool ClampInt = false;
    [InspectorIndent]
    [InspectorName("Min")]
    [InspectorShowIf("ClampInt")] public int MinInt = 0;
    [InspectorIndent]
    [InspectorName("Max")]
    [InspectorShowIf("ClampInt")] public int MaxInt = 2;
    [InspectorIndent]
    [InspectorName("Wrap")]
    [InspectorShowIf("ClampInt")] public bool WrapInt = true;

    [HideInInspector] public bool PreviousBool;
    [HideInInspector] public float PreviousFloat;
    [HideInInspector] public int PreviousInt;


    public void SetInt(int newValue)
    {
        if (ClampInt)
        {
            // An out-of-range value is logged and dropped, leaving both Int and PreviousInt
            // unchanged.
            if (newValue < MinInt || newValue > MaxInt)
            {
                Debug.LogError("Value out of clamp bounds! Can't set index to value!");
                return;
            }
        }
        PreviousInt = Int;
        Int = newValue;
    }

    public void AddInt(int newValue)
    {
        PreviousInt = Int;
        Int += newValue;
        if (ClampInt)
        {
            if (WrapInt)
            {
                Int = StaticHelperClass.Wrap(Int, MinInt, MaxInt);
            }
            else
            {
                Int = Mathf.Clamp(Int, MinInt, MaxInt);
            }
        }
    }

    public void SetFloat(float newValue)
    {
        if (ClampFloat)
        {
            if (newValue < MinFloat || newValue > MaxFloat)
            {
                Debug.LogError("Value out of clamp bounds! Can't set index to value!");
                return;
            }
        }
        PreviousFloat = Float;
        Float = newValue;
    }

    public void AddFloat(float newValue)
    {
        PreviousFloat = Float;
        Float += newValue;
        if (ClampFloat)
        {
            if (WrapFloat)
            {
                // Adding one period first keeps the dividend non-negative for values down to one
                // period below MinFloat, since C# % keeps the sign: with Min 0 and Max 2, -1
                // becomes 2 and 3 becomes 0.
                Float = Float + (MaxFloat - MinFloat + 1);
                Float = ((Float - MinFloat) % (MaxFloat - MinFloat + 1)) + MinFloat;
            }
            else
            {
                Float = Mathf.Clamp(Float, MinFloat, MaxFloat);
            }
        }
    }

    public void Save(SaveData save)
    {
        save.SavedBool = Bool;
        save.SavedFloat = Float;
        save.SavedInt = Int;
    }

    public void Reload(SaveData save)
    {
        Bool = save.SavedBool;
        Float = save.SavedFloat;
        Int = save.SavedInt;
    }
}
