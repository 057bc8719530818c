/*
 * Instantiates the PathObject prefab at this position every SpawnInterval seconds, the first one
 * arriving an interval after enabling. The path is assigned right after Instantiate, before the
 * new object's Start reads it.
 */
using UnityEngine;

public class PathObjectSpawner : MonoBehaviour {

    public float SpawnInterval = 3;
    public PathObject PathObjectToSpawn;
    public PathSystem PathSystemToUse;

    float _timer;

    void OnEnable()
    {
        _timer = SpawnInterval;
    }
    void Update()
    {
        if (_timer <= 0)
        {
            _timer = SpawnInterval;
            PathObject p = Instantiate(PathObjectToSpawn, transform.position, Quaternion.identity);
            p.PathSystem = PathSystemToUse;
        }

        _timer -= Time.deltaTime;
    }
}
