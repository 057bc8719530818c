// Stand-in for MB3_MeshBakerGrouper (Mesh Baker asset): the grouper component BakedMeshSaver requires. No baking.
using UnityEngine;

public class MB3_MeshBakerGrouper : MonoBehaviour
{
}
