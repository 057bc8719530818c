// Stand-in for UnityEngine.Rendering.CommandBuffer and its identifiers (Unity engine): commands are recorded in order, not executed on a GPU.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeDepthTexture = 0, AfterDepthTexture = 1, BeforeDepthNormalsTexture = 2, AfterDepthNormalsTexture = 3,
        BeforeGBuffer = 4, AfterGBuffer = 5, BeforeLighting = 6, AfterLighting = 7, BeforeFinalPass = 8, AfterFinalPass = 9,
        BeforeForwardOpaque = 10, AfterForwardOpaque = 11, BeforeImageEffectsOpaque = 12, AfterImageEffectsOpaque = 13,
        BeforeSkybox = 14, AfterSkybox = 15, BeforeForwardAlpha = 16, AfterForwardAlpha = 17, BeforeImageEffects = 18,
        AfterImageEffects = 19, AfterEverything = 20, BeforeReflections = 21, AfterReflections = 22, BeforeHaloAndLensFlares = 23, AfterHaloAndLensFlares = 24
    }
    public enum LightEvent { BeforeShadowMap = 0, AfterShadowMap = 1, BeforeScreenspaceMask = 2, AfterScreenspaceMask = 3, BeforeShadowMapPass = 4, AfterShadowMapPass = 5 }

    public enum BuiltinRenderTextureType
    {
        PropertyName = -4, BufferPtr = -3, RenderTexture = -2, BindableTexture = -1, None = 0, CurrentActive = 1, CameraTarget = 2,
        Depth = 3, DepthNormals = 4, ResolvedDepth = 5, PrepassNormalsSpec = 7, PrepassLight = 8, PrepassLightSpec = 9,
        GBuffer0 = 10, GBuffer1 = 11, GBuffer2 = 12, GBuffer3 = 13, Reflections = 14, MotionVectors = 15
    }

    public struct RenderTargetIdentifier
    {
        public readonly BuiltinRenderTextureType type;
        public readonly int nameID;
        public readonly Texture texture;
        public RenderTargetIdentifier(BuiltinRenderTextureType type) { this.type = type; nameID = -1; texture = null; }
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.PropertyName; this.nameID = nameID; texture = null; }
        public RenderTargetIdentifier(string name) : this(Shader.PropertyToID(name)) { }
        public RenderTargetIdentifier(Texture tex) { type = BuiltinRenderTextureType.RenderTexture; nameID = -1; texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(string name) => new RenderTargetIdentifier(name);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
        public override string ToString() => texture != null ? "texture " + texture.name : nameID >= 0 ? "id " + nameID : type.ToString();
    }

    public class CommandBuffer : System.IDisposable
    {
        public string name = "";
        // What was recorded, one line per command, in order.
        public readonly List<string> Commands = new List<string>();
        readonly HashSet<int> _temporaries = new HashSet<int>();

        public int sizeInBytes => Commands.Count * 16;
        public void Clear() { Commands.Clear(); _temporaries.Clear(); }
        public void Release() => Clear();
        public void Dispose() => Clear();
        public IEnumerable<int> TemporaryIDs => _temporaries;

        void Add(string command) => Commands.Add(command);

        public void GetTemporaryRT(int nameID, int width, int height) => GetTemporaryRT(nameID, width, height, 0, FilterMode.Point, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer) => GetTemporaryRT(nameID, width, height, depthBuffer, FilterMode.Point, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) => GetTemporaryRT(nameID, width, height, depthBuffer, filter, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format) => GetTemporaryRT(nameID, width, height, depthBuffer, filter, format, RenderTextureReadWrite.Default, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format, RenderTextureReadWrite readWrite) => GetTemporaryRT(nameID, width, height, depthBuffer, filter, format, readWrite, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            _temporaries.Add(nameID);
            Add("GetTemporaryRT " + nameID + " " + width + "x" + height + " depth " + depthBuffer + " " + filter + " " + format + " aa " + antiAliasing);
        }
        public void ReleaseTemporaryRT(int nameID) { _temporaries.Remove(nameID); Add("ReleaseTemporaryRT " + nameID); }

        public void SetRenderTarget(RenderTargetIdentifier rt) => Add("SetRenderTarget " + rt);
        public void SetRenderTarget(RenderTargetIdentifier color, RenderTargetIdentifier depth) => Add("SetRenderTarget " + color + " depth " + depth);
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) => Add("ClearRenderTarget " + clearDepth + " " + clearColor + " " + backgroundColor);
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor, float depth) => Add("ClearRenderTarget " + clearDepth + " " + clearColor + " " + backgroundColor);

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Add("Blit " + source + " -> " + dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) => Add("Blit " + source + " -> " + dest + " " + (mat != null ? mat.name : "null"));
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit " + source + " -> " + dest + " " + (mat != null ? mat.name : "null") + " pass " + pass);
        public void Blit(Texture source, RenderTargetIdentifier dest) => Blit(new RenderTargetIdentifier(source), dest);
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat) => Blit(new RenderTargetIdentifier(source), dest, mat);
        public void Blit(Texture source, RenderTargetIdentifier dest, Material mat, int pass) => Blit(new RenderTargetIdentifier(source), dest, mat, pass);

        public void SetGlobalFloat(int nameID, float value) => Add("SetGlobalFloat " + nameID + " " + value);
        public void SetGlobalFloat(string name, float value) => SetGlobalFloat(Shader.PropertyToID(name), value);
        public void SetGlobalInt(int nameID, int value) => Add("SetGlobalInt " + nameID + " " + value);
        public void SetGlobalColor(int nameID, Color value) => Add("SetGlobalColor " + nameID + " " + value);
        public void SetGlobalColor(string name, Color value) => SetGlobalColor(Shader.PropertyToID(name), value);
        public void SetGlobalVector(int nameID, Vector4 value) => Add("SetGlobalVector " + nameID + " " + value);
        public void SetGlobalVector(string name, Vector4 value) => SetGlobalVector(Shader.PropertyToID(name), value);
        public void SetGlobalMatrix(int nameID, Matrix4x4 value) => Add("SetGlobalMatrix " + nameID);
        public void SetGlobalMatrix(string name, Matrix4x4 value) => SetGlobalMatrix(Shader.PropertyToID(name), value);
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) => Add("SetGlobalTexture " + nameID + " " + value);
        public void SetGlobalTexture(string name, RenderTargetIdentifier value) => SetGlobalTexture(Shader.PropertyToID(name), value);
        public void EnableShaderKeyword(string keyword) => Add("EnableShaderKeyword " + keyword);
        public void DisableShaderKeyword(string keyword) => Add("DisableShaderKeyword " + keyword);
        public void SetViewProjectionMatrices(Matrix4x4 view, Matrix4x4 proj) => Add("SetViewProjectionMatrices");
        public void SetViewMatrix(Matrix4x4 view) => Add("SetViewMatrix");
        public void SetProjectionMatrix(Matrix4x4 proj) => Add("SetProjectionMatrix");

        public void DrawRenderer(Renderer renderer, Material material) => DrawRenderer(renderer, material, 0, -1);
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) => DrawRenderer(renderer, material, submeshIndex, -1);
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass)
            => Add("DrawRenderer " + (renderer != null ? renderer.name : "null") + " " + (material != null ? material.name : "null") + " sub " + submeshIndex + " pass " + shaderPass);
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) => DrawMesh(mesh, matrix, material, 0, -1, null);
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex) => DrawMesh(mesh, matrix, material, submeshIndex, -1, null);
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass) => DrawMesh(mesh, matrix, material, submeshIndex, shaderPass, null);
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass, MaterialPropertyBlock properties)
            => Add("DrawMesh " + (mesh != null ? mesh.name : "null") + " " + (material != null ? material.name : "null") + " sub " + submeshIndex + " pass " + shaderPass);
    }
}
