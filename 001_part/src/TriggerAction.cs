using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public abstract class TriggerAction : BaseBehavior
{
    protected List<GameObject> _spawnedObjects = new List<GameObject>();

    public List<GameObject> SpawnedObjects
    {
        get { return _spawnedObjects; }
    }
    /// <summary>
    /// Returns how many seconds the owning trigger waits before its next action.
    /// </summary>
    public abstract float Trigger();

    // use this to get an item in any list you have using an Index reference
    protected T UseListItemUsingIndex<T>(List<T> list, Index index)
    {
        if (index == null)
        {
            Debug.LogError("No index reference on "+gameObject+"!");
            return default(T);
        }
        // An empty list still throws, since no clamped value is a valid position.
        int listIndex = Mathf.Clamp(index.Value, 0, list.Count - 1);
        return list[listIndex];
    }
}
