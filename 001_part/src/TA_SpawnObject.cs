/*
 * Instantiates each prefab in ObjectsToSpawn at SpawnTransform's position and rotation, and can
 * parent each copy to the player camera. The spawned objects are recorded in _spawnedObjects,
 * which is cleared at the start of each trigger. CheckIfCanSpawn is called from both Awake and
 * Trigger. It disables the component when the list is empty, and otherwise falls back to this
 * object's own transform as the spawn point.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class TA_SpawnObject : TriggerAction {

    public List<GameObject> ObjectsToSpawn;
    [InspectorTooltip("Used for position and rotation of spawned object.")]
    public Transform SpawnTransform;
    public bool ChildToPlayerCamera;

    protected override void Awake() {
        base.Awake();

        // Disables the script if nothing can be spawned.
        if(!CheckIfCanSpawn()) {
            enabled = false;
        }
    }

    /// <summary>
    /// Has side effects: it fills in a missing SpawnTransform and re-enables the component whenever
    /// spawning is possible.
    /// </summary>
    bool CheckIfCanSpawn() {
        if(ObjectsToSpawn.Count < 1) {
            return false;
        }
        if(SpawnTransform == null) {
            SpawnTransform = transform;
        }
        enabled = true;

        return true;
    }

    public override float Trigger() {

        if(!CheckIfCanSpawn()) {
            return 0;
        }

        // Clearing first means the list holds only the objects from the latest trigger.
        _spawnedObjects.Clear();

        foreach(var obj in ObjectsToSpawn) {
            var tempSpawnedObj = Instantiate(obj, SpawnTransform.position, SpawnTransform.rotation);
            _spawnedObjects.Add(tempSpawnedObj);
            if(ChildToPlayerCamera) {
                // Setting parent after Instantiate keeps the world position and rotation, so the
                // object stays at the spawn point while following the camera from then on.
                tempSpawnedObj.transform.parent = Player_Manager.Instance.Common.PlayerCameraTransform;
            }
        }

        return 0;
    }


    // Use this for initialization
    void Start() {

    }

	// Update is called once per frame
	void Update () {
		
	}
}
