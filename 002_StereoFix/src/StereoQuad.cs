/*
 * Builds a unit quad mesh on first use, keeps it, and draws it across the viewport in GL's ortho
 * space using whatever material pass is active.
 */
using UnityEngine;

namespace StereoFix
{
    // A unit quad mesh, built once and drawn over the viewport in ortho.
    public static class StereoQuad
    {
        static Mesh s_quad;

        public static void Draw()
        {
            // The null check also rebuilds the mesh if it has been destroyed.
            if (s_quad == null)
            {
                s_quad = Create();
            }
            GL.PushMatrix();
            GL.LoadOrtho();
            Graphics.DrawMeshNow(s_quad, Matrix4x4.identity);
            GL.PopMatrix();
        }

        private static Mesh Create()
        {
            // DontSave keeps the runtime mesh out of saved scenes.
            Mesh mesh = new Mesh { hideFlags = HideFlags.DontSave };
            mesh.vertices = new[]
            {
                new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f), new Vector3(0f, 1f, 0f)
            };
            mesh.uv = new[]
            {
                new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f)
            };
            // Two triangles cover the 0 to 1 square that GL.LoadOrtho maps onto the viewport.
            mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            mesh.UploadMeshData(false);
            return mesh;
        }
    }
}
