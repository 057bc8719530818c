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
        public static int LastBlitPass = -1;

        internal static void ResetState() { BlitCount = 0; DrawMeshCount = 0; LastBlitMaterial = null; LastBlitPass = -1; }
        public static RenderTexture activeColorBuffer => RenderTexture.active;

        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);
        // The source's pixels land in the target (nearest sample); the material is recorded, not run.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            BlitCount++;
            LastBlitMaterial = mat;
            LastBlitPass = pass;
            if (mat != null && source != null) mat.SetTexture("_MainTex", source);
            if (mat != null) mat.SetPass(pass < 0 ? 0 : pass);
            RenderTexture.active = dest;
            Copy(source, dest);
        }
        public static void Blit(Texture source, Material mat) => Blit(source, (RenderTexture)null, mat, -1);
        public static void Blit(Texture source, Material mat, int pass) => Blit(source, (RenderTexture)null, mat, pass);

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

        public static void CopyTexture(Texture src, Texture dst) => Copy(src, dst);

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows) => DrawMeshCount++;
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows) => DrawMeshCount++;
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) => DrawMeshCount++;
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix, int materialIndex) => DrawMeshCount++;
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) => DrawMeshCount++;
        public static void ExecuteCommandBuffer(CommandBuffer buffer) { }
        public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
    }

    // Immediate-mode drawing: the matrix stack and the begun/ended state are kept, nothing is drawn.
    public static class GL
    {
        public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1, LINE_STRIP = 2;
        static readonly Stack<Matrix4x4> s_stack = new Stack<Matrix4x4>();
        static readonly Stack<Matrix4x4> s_projectionStack = new Stack<Matrix4x4>();
        public static Matrix4x4 modelview = Matrix4x4.identity;
        static Matrix4x4 s_projection = Matrix4x4.identity;
        public static int Mode = -1;
        public static int VertexCount;
        public static bool invertCulling;
        public static bool sRGBWrite;

        internal static void ResetState() { s_stack.Clear(); s_projectionStack.Clear(); modelview = Matrix4x4.identity; s_projection = Matrix4x4.identity; Mode = -1; VertexCount = 0; }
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
        public static void LoadIdentity() => modelview = Matrix4x4.identity;
        public static void LoadProjectionMatrix(Matrix4x4 mat) => s_projection = mat;
        public static void LoadPixelMatrix() => s_projection = Matrix4x4.identity;
        public static void MultMatrix(Matrix4x4 m) => modelview = modelview * m;
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
        public static void Begin(int mode) { Mode = mode; VertexCount = 0; }
        public static void End() => Mode = -1;
        public static void Vertex3(float x, float y, float z) => VertexCount++;
        public static void Vertex(Vector3 v) => VertexCount++;
        public static void TexCoord2(float x, float y) { }
        public static void TexCoord(Vector3 v) { }
        public static void MultiTexCoord2(int unit, float x, float y) { }
        public static void MultiTexCoord(int unit, Vector3 v) { }
        public static void Color(Color c) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            RenderTexture rt = RenderTexture.active;
            if (clearColor && rt != null) { var p = rt.EnsurePixels(); for (int i = 0; i < p.Length; i++) p[i] = backgroundColor; }
        }
        public static void Flush() { }
        public static void IssuePluginEvent(System.IntPtr callback, int eventID) { }
    }

    // Editor drawing only: nothing is drawn in a player build.
    public static class Gizmos
    {
        public static Color color = UnityEngine.Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
    }
}
