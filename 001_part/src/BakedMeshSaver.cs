/*
 * Stores an output folder string beside a required MB3_MeshBakerGrouper component.
 */
using UnityEngine;

[RequireComponent(typeof(MB3_MeshBakerGrouper))]
public class BakedMeshSaver : MonoBehaviour
{
    public string OutputFolder;
}
