/*
 * A trigger zone that, at Start, collects the ShadowShrink components whose colliders overlap its
 * box and switches their GameObjects off. While a collider tagged as the player trigger is inside
 * the zone, it switches them on, and on exit it switches them off again. _allObjectsAreEnabled
 * holds the current state, so SetActive is called only when the state actually changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurnOffShadowShrinks_TriggerZone : TriggerZone_Base
{
    /// <summary>
    /// Starts as true so that the ToggleObjects(false) call in Start actually switches the objects
    /// off.
    /// </summary>
    bool _allObjectsAreEnabled = true;
    List<ShadowShrink> _allShadowShrinks;

    List<LightCollider> _allLightColliders;

    #region Unity Callbacks
    private void Start()
    {
        _allShadowShrinks = FindAllComponentsOfTypeAndAddToList<ShadowShrink>();
        ToggleObjects(false);
    }
    #endregion

    private void FindAllObjects()
    {
        var collidersFound = Physics.OverlapBox(transform.position, BoxCollider.size * 0.5f, transform.rotation);
        _allShadowShrinks = new List<ShadowShrink>(collidersFound.Length);
        for (int i = 0; i < collidersFound.Length; i++)
        {
            ShadowShrink shadowShrink = collidersFound[i].GetComponentInParent<ShadowShrink>();
            if (shadowShrink != null) { _allShadowShrinks.Add(shadowShrink); }
            _allShadowShrinks.TrimExcess();
        }

    }

    private List<T> FindAllComponentsOfTypeAndAddToList<T>()
    {
        //We use the existing Box collider size to actually get all colliders
        var collidersFound = Physics.OverlapBox(transform.position, BoxCollider.size * 0.5f, transform.rotation);
        // The overlap box is centered on the transform position, with half-extents equal to half
        // of BoxCollider.size and rotated to match the transform.
        List<T> components = new List<T>(collidersFound.Length);
        for (int i = 0; i < collidersFound.Length; i++)
        {
            // GetComponentInParent maps child colliders to a ShadowShrink on an ancestor, so a
            // ShadowShrink with several overlapping colliders is added once for each of them.
            T found = collidersFound[i].GetComponentInParent<T>();
            if (found != null) { components.Add(found); }
            components.TrimExcess();
        }
        return components;
    }

    #region Trigger Events
    private void OnTriggerStay(Collider c)
    {
        // OnTriggerStay fires every physics step while the player trigger is inside; the state
        // check in ToggleObjects turns the repeated calls into no-ops.
        if (c.CompareTag(LayerManager.PLAYER_TRIGGER_TAG))
        {
            ToggleObjects(true);
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (c.CompareTag(LayerManager.PLAYER_TRIGGER_TAG))
        {
            ToggleObjects(false);
        }
    }
    #endregion

    #region Toggling
    private void ToggleObjects(bool turnOn)
    {
        // Returns without touching any object when the requested state is already the current one.
        if (_allObjectsAreEnabled == turnOn) { return; } // We don't need to do anything if the objects are already the correct state

        for (int i = 0; i < _allShadowShrinks.Count; i++)
        {
            _allShadowShrinks[i].gameObject.SetActive(turnOn);
        }

        _allObjectsAreEnabled = turnOn;
    }
    #endregion


}
