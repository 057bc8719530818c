/*
 * Activates, then deactivates, then toggles the listed GameObjects in that order, skipping null
 * entries. Because toggling runs last, an inactive object in both the activate and toggle lists is
 * first activated and then toggled off. An object in both the activate and deactivate lists ends
 * inactive.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class TA_SetGameObjects : TriggerAction
{
    [InspectorTooltip("Choose which objects to activate.")]
    public List<GameObject> ObjectsToActivate = new List<GameObject>();
    [InspectorTooltip("Choose which objects to deactivate.")]
    public List<GameObject> ObjectsToDeactivate = new List<GameObject>();
    [InspectorTooltip("Choose which objects to toggle. Eg., if the object is 'off' it will be set to 'on'.")]
    public List<GameObject> ObjectsToToggle = new List<GameObject>();

    GameObject ObjectToToggle;

    public override float Trigger()
    {
        if(ObjectsToActivate.Count > 0)
        {
            foreach(GameObject activateObject in ObjectsToActivate)
            {
                if (activateObject != null)
                    activateObject.SetActive(true);
            }
        }
        if (ObjectsToDeactivate.Count > 0)
        {
            foreach (GameObject deactivateObject in ObjectsToDeactivate)
            {
                if(deactivateObject != null)
                    deactivateObject.SetActive(false);
            }
        }
        if (ObjectsToToggle.Count > 0)
        {
            foreach (GameObject toggleObject in ObjectsToToggle)
            {
                if(toggleObject != null)
                    toggleObject.SetActive(!toggleObject.activeSelf);
            }
        }
        return 0;
    }
}
