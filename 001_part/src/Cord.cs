using FullInspector;
using UnityEngine;

/// <summary>
/// A cord or a light.
/// </summary>
public class Cord : BaseBehavior, ISavable
{
    public Renderer CordPartThatChangesMaterial;

    public bool UseMaterialIndex;

    [InspectorIndent]
    [InspectorShowIf("UseMaterialIndex")]
    public int MaterialIndex;

    public Material OnMaterial;
    public Material OffMaterial;
    public bool StartOn;

    /// <summary>
    /// Only SetTo writes this. Save and Reload copy it through _savedState, not through SaveData.
    /// </summary>
    bool _state;

    /// <summary>
    /// For saving store current <see cref="_state"/> in Save().
    /// Then use this <see cref="_savedState"/> in Reload().<para />
    /// i.e. Using save/load feature.
    /// </summary>
    bool _savedState;

    #region Multiple material logic
    Material tempMaterial;
    Material[] tempMaterials;
    #endregion

    void Start()
    {
        if (StartOn) { SetTo(true); }
    }

    /// <summary>
    /// Setting <see cref="IsOn"/> property to 
    /// <c>value</c> only invokes <see cref="SetTo"/> if value
    /// is not the same as the value of <see cref="IsOn"/>.
    /// </summary>
    public bool IsOn
    {
        get { return _state; }
        set
        {
            // Assigning an unchanged value through IsOn does nothing. SetTo, TurnOn and TurnOff
            // reapply the materials even when the state is unchanged.
            if (value != _state)
            {
                if (value) { SetTo(true); }
                else { SetTo(false); }
            }
        }
    }


    /// <summary>
    /// Set cord to new state based on <c>newState</c>.
    /// </summary>
    /// <param name="newState"></param>
    public void SetTo(bool newState)
    {
        _state = newState;

        if (UseMaterialIndex)
        {
            // sharedMaterials returns a copy of the array, so the edited slot takes effect only
            // when the array is assigned back below.
            tempMaterials = CordPartThatChangesMaterial.sharedMaterials;

            // A null slot stays null; only a slot that already holds a material is swapped.
            if (tempMaterials[MaterialIndex] != null)
            {
                if (_state) { tempMaterials[MaterialIndex] = OnMaterial; }
                else { tempMaterials[MaterialIndex] = OffMaterial; }
            }

            if (CordPartThatChangesMaterial.sharedMaterials.Length == tempMaterials.Length) { CordPartThatChangesMaterial.sharedMaterials = tempMaterials; }
        }
        else
        {
            if (CordPartThatChangesMaterial != null && CordPartThatChangesMaterial.material != null && OnMaterial != null && OffMaterial != null)
            {
                // This replaces the renderer's first material, and only when all four references
                // are set.
                CordPartThatChangesMaterial.material = _state ? OnMaterial : OffMaterial;
            }
        }
    }

    public void TurnOn()
    {
        SetTo(true);
    }

    public void TurnOff()
    {
        SetTo(false);
    }

    private Material GetMaterial()
    {
        if (!UseMaterialIndex) { return CordPartThatChangesMaterial.materials[MaterialIndex]; }
        else { return CordPartThatChangesMaterial.material; }
    }

    [InspectorButton]
    public void Toggle()
    {
        IsOn = !_state;
    }

    /// <summary>
    /// SaveData is ignored here; the snapshot lives in this instance.
    /// </summary>
    public void Save(SaveData save)
    {
        _savedState = _state;
    }

    public void Reload(SaveData save)
    {
        SetTo(_savedState);
    }
}
