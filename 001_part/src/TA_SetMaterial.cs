/*
 * Assigns a material to a set of MeshRenderers when triggered. The renderers come from a
 * hand-filled list, from a single list entry picked by an Index, or from the children of an
 * object. The material is either one fixed material or an entry picked from a list by a second
 * Index. The find-children mode fills the renderer list once at Start and then switches itself to
 * the hand-filled mode, so Trigger only ever reads the stored list.
 */
using System.Collections.Generic;
using System.Linq;
using FullInspector;
using UnityEngine;

public class TA_SetMaterial : TriggerAction {

    /// <summary>
    /// Also drives which renderer fields the Inspector shows, through the three _using properties
    /// below.
    /// </summary>
    public enum RendererChoosingType {
        AssignRenderers,
        ChooseWithIndex,
        FindAllChildedToObject
    }

    [InspectorOrder(0)]
    public RendererChoosingType RenderersToWorkOn;

    [InspectorIndent]
    [InspectorOrder(0)]
    [InspectorHideIf("_usingFindAllChildedToObject")]
    public List<MeshRenderer> MeshRenderersToChange = new List<MeshRenderer>();
    [InspectorIndent]
    [InspectorName("Index used")]
    [InspectorShowIf("_usingChooseWithIndex")]
    [InspectorOrder(0)]
    public Index IndexUsedForRenderer;

    [InspectorOrder(0)]
    [InspectorShowIf("_usingFindAllChildedToObject")]
    [InspectorIndent]
    public GameObject FindChildedRenderersHere;

    /// <summary>
    /// Inspector button and Start both use this method. After a successful search it switches to
    /// AssignRenderers, so the found list is kept and not searched again.
    /// </summary>
    [InspectorOrder(1)]
    [InspectorShowIf("_usingFindAllChildedToObject")]
    [InspectorButton]
    public void AssignChildedRenderers() {
        if(FindChildedRenderers()) {
            RenderersToWorkOn = RendererChoosingType.AssignRenderers;
        }
    }

    bool _usingAssignRenderers { get { return RenderersToWorkOn == RendererChoosingType.AssignRenderers; } }
    bool _usingChooseWithIndex { get { return RenderersToWorkOn == RendererChoosingType.ChooseWithIndex; } }
    bool _usingFindAllChildedToObject { get { return RenderersToWorkOn == RendererChoosingType.FindAllChildedToObject; } }

    /// <summary>
    /// Fills the renderer list at runtime in find mode. If FindChildedRenderersHere is unset, the
    /// mode stays as it is and the list is left unchanged.
    /// </summary>
    void Start() {
        if(_usingFindAllChildedToObject) {
            AssignChildedRenderers();

        }
    }

    public override float Trigger() {

        if(_usingChooseWithIndex) {
            // Uses only the renderer at the index's current value. A value at or past the list
            // count, or a null slot, changes nothing. For example, a list of 3 with Value 3 is
            // skipped.
            if(IndexUsedForRenderer.Value < MeshRenderersToChange.Count && MeshRenderersToChange[IndexUsedForRenderer.Value] != null) {
                AssignMaterial(MeshRenderersToChange[IndexUsedForRenderer.Value]);
            }
        }
        else {
            // Both AssignRenderers and FindAllChildedToObject apply the material to every renderer
            // in the list.
            foreach(var renderer in MeshRenderersToChange) {
                AssignMaterial(renderer);
            }
        }


        return 0;
    }

    bool FindChildedRenderers() {
        if(FindChildedRenderersHere != null) {
            // GetComponentsInChildren also returns a MeshRenderer on the object itself, and it
            // replaces the whole list.
            MeshRenderersToChange = FindChildedRenderersHere.GetComponentsInChildren<MeshRenderer>().ToList();
            return true;
        }
        return false;
    }
    void AssignMaterial(MeshRenderer ren) {
        if(ren == null) {
            Debug.LogError("Unnassigned renderer in TA_SetMaterial!", gameObject);
            return;
        }
        // A material index past the list, or a null material slot, leaves the renderer as it is.
        // It does not fall back to NewMaterial.
        if(UseIndexForMaterial) {
            if(IndexUsedForMaterials.Value < NewMaterials.Count && NewMaterials[IndexUsedForMaterials.Value] != null) {
                ren.material = NewMaterials[IndexUsedForMaterials.Value];
            }
            return;
        }
        ren.material = NewMaterial;
    }

    [InspectorIndent]
    [InspectorShowIf("UseIndexForMaterial")]
    public List<Material> NewMaterials = new List<Material>();
    public bool UseIndexForMaterial;
    [InspectorIndent]
    [InspectorHideIf("UseIndexForMaterial")]
    public Material NewMaterial;

    [InspectorName("Index used")]
    [InspectorIndent]
    [InspectorShowIf("UseIndexForMaterial")]
    public Index IndexUsedForMaterials;
}
