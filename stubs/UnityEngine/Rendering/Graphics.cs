// Stand-in for UnityEngine.Graphics, GL and Gizmos (Unity engine): nothing is drawn; blits copy pixels, draws are counted.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Graphics
    {
        public static int BlitCount;
        public static int DrawMeshCount;
        public static Material LastBlitMaterial;

        internal static void ResetState() { BlitCount = 0; DrawMeshCount = 0; LastBlitMaterial = null; }

        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);
        // The source's pixels land in the target (nearest sample); the material is recorded, not run.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            BlitCount++;
            LastBlitMaterial = mat;
            if (mat != null && source != null) mat.SetTexture("_MainTex", source);
            // A pass of -1 becomes pass 0 here. In Unity, -1 draws every pass of the material.
            if (mat != null) mat.SetPass(pass < 0 ? 0 : pass);
            RenderTexture.active = dest;
            Copy(source, dest);
        }

        internal static void Copy(Texture source, Texture dest)
        {
            if (source == null || dest == null || source.Pixels == null || ReferenceEquals(source, dest)) return;
            Color[] d = dest.EnsurePixels();
            Color[] s = source.Pixels;
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                {
                    int sx = System.Math.Min(source.width - 1, x * source.width / System.Math.Max(1, dest.width));
                    int sy = System.Math.Min(source.height - 1, y * source.height / System.Math.Max(1, dest.height));
                    d[y * dest.width + x] = s[sy * source.width + sx];
                }
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows) => DrawMeshCount++;
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) => DrawMeshCount++;
    }

    // Immediate-mode drawing: the matrix stack and each vertex's texture coordinates are kept (not its position), nothing is drawn.
    public static class GL
    {
        public const int QUADS = 7;
        static readonly Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();
        static readonly Stack<Matrix4x4> s_projectionStack = new Stack<Matrix4x4>();
        public static Matrix4x4 modelview = Matrix4x4.identity;
        static Matrix4x4 s_projection = Matrix4x4.identity;
        // For each vertex since Begin, the texture coordinates (units 0 and 1) it was given; its position is not kept.
        public static readonly List<Vector3[]> Vertices = new List<Vector3[]>();
        static readonly Vector3[] s_texCoords = new Vector3[2];

        internal static void ResetState() { s_stack.Clear(); s_projectionStack.Clear(); modelview = Matrix4x4.identity; s_projection = Matrix4x4.identity; Vertices.Clear(); System.Array.Clear(s_texCoords, 0, 2); }
        public static void PushMatrix() { s_stack.Push(modelview); s_projectionStack.Push(s_projection); }
        public static void PopMatrix()
        {
            if (s_stack.Count > 0) modelview = s_stack.Pop();
            if (s_projectionStack.Count > 0) s_projection = s_projectionStack.Pop();
        }
        public static void LoadOrtho()
        {
            Matrix4x4 m = Matrix4x4.identity;
            m.m00 = 2f; m.m11 = 2f; m.m22 = -2f; m.m03 = -1f; m.m13 = -1f; m.m23 = -1f;
            s_projection = m;
            modelview = Matrix4x4.identity;
        }
        public static void Begin(int mode) { Vertices.Clear(); }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) => Vertices.Add((Vector3[])s_texCoords.Clone());
        public static void MultiTexCoord2(int unit, float x, float y) => s_texCoords[unit] = new Vector3(x, y, 0f);
        public static void MultiTexCoord(int unit, Vector3 v) => s_texCoords[unit] = v;
    }

    // Editor drawing only: nothing is drawn in a player build.
    public static class Gizmos
    {
        public static Color color = UnityEngine.Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
