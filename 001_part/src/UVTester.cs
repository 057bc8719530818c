/*
 * Lets UV values on a mesh be tried out at runtime. Start takes the MeshFilter's per-object mesh,
 * copies its UV array and logs each entry. Keys then overwrite entries in that copy and assign it
 * back, because Mesh.uv returns a copy. Key S sets every UV to the Color vector. A writes the
 * first three entries, and B, C and D write the first four, so those keys need a mesh with at
 * least that many UVs.
 */
using UnityEngine;

public class UVTester : MonoBehaviour
{

    public Mesh mesh;
    public Vector2[] uvs;

    public Vector2 Color;

	
	void Start ()
    {
        mesh = GetComponent<MeshFilter>().mesh;

        uvs = mesh.uv;        
        for (int i = 0; i < uvs.Length; i++)
        {
            Debug.Log(uvs[i]);
        }

    }
	
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            for (int i = 0; i < uvs.Length; i++)
            {
                uvs[i] = Color;
                mesh.uv = uvs;
            }
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            uvs[0] = new Vector2(1, 1);
            uvs[1] = new Vector2(1, 1);
            uvs[2] = new Vector2(1, 1);
            mesh.uv = uvs;
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            uvs[0] = new Vector2(0.25f, 0.25f);
            uvs[1] = new Vector2(0.75f, 0.25f);
            uvs[2] = new Vector2(0.25f, 0.75f);
            uvs[3] = new Vector2(0.75f, 0.75f);
            mesh.uv = uvs;
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            uvs[0] = new Vector2(0, 0);
            uvs[1] = new Vector2(0.5f, 0);
            uvs[2] = new Vector2(0, 1);
            uvs[3] = new Vector2(0.5f, 1);
            mesh.uv = uvs;
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            uvs[0] = new Vector2(0.25f, 0.55f);
            uvs[1] = new Vector2(0f, 0.1f);
            uvs[2] = new Vector2(0.7f, 0.2f);
            uvs[3] = new Vector2(0.4f, 0.6f);
            mesh.uv = uvs;
        }

    }
}
