/*
 * Spawns the prefab the set number of times at random points in the box collider's world-space
 * axis-aligned bounds, parenting each copy to this object. No prefab, or a count of zero or less,
 * spawns nothing.
 */
using UnityEngine;

//Spawns particle prefabs at random points inside its box.
[RequireComponent(typeof(BoxCollider))]
public class ParticleSpawnerBox : MonoBehaviour
{
    public GameObject ParticlePrefab;
    public int NumberOfParticles = 10;

    public void InstantiateParticles()
    {
        if (ParticlePrefab == null) { return; }
        Bounds bounds = GetComponent<BoxCollider>().bounds;
        for (int i = 0; i < NumberOfParticles; i++)
        {
            Vector3 position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), Random.Range(bounds.min.z, bounds.max.z));
            Instantiate(ParticlePrefab, position, Quaternion.identity, transform);
        }
    }
}
