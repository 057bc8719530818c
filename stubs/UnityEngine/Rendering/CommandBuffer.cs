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
        public RenderTargetIdentifier(Texture tex) { type = BuiltinRenderTextureType.RenderTexture; nameID = -1; texture = tex; }
        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);
        public override string ToString() => texture != null ? "texture " + texture.name : nameID >= 0 ? "id " + nameID : type.ToString();
    }

    public class CommandBuffer
    {
        public string name = "";
        // What was recorded, one line per command, in order.
        public readonly List<string> Commands = new List<string>();
        readonly HashSet<int> _temporaries = new HashSet<int>();

        public int sizeInBytes => Commands.Count * 16;
        public void Clear() { Commands.Clear(); _temporaries.Clear(); }

        void Add(string command) => Commands.Add(command);

        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) => GetTemporaryRT(nameID, width, height, depthBuffer, filter, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            _temporaries.Add(nameID);
            Add("GetTemporaryRT " + nameID + " " + width + "x" + height + " depth " + depthBuffer + " " + filter + " " + format + " aa " + antiAliasing);
        }
        public void ReleaseTemporaryRT(int nameID) { _temporaries.Remove(nameID); Add("ReleaseTemporaryRT " + nameID); }

        public void SetRenderTarget(RenderTargetIdentifier rt) => Add("SetRenderTarget " + rt);
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) => Add("ClearRenderTarget " + clearDepth + " " + clearColor + " " + backgroundColor);

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Add("Blit " + source + " -> " + dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat) => Add("Blit " + source + " -> " + dest + " " + (mat != null ? mat.name : "null"));
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit " + source + " -> " + dest + " " + (mat != null ? mat.name : "null") + " pass " + pass);

        public void SetGlobalFloat(int nameID, float value) => Add("SetGlobalFloat " + nameID + " " + value);
        public void SetGlobalColor(int nameID, Color value) => Add("SetGlobalColor " + nameID + " " + value);
        public void SetGlobalVector(int nameID, Vector4 value) => Add("SetGlobalVector " + nameID + " " + value);
        public void SetGlobalTexture(int nameID, RenderTargetIdentifier value) => Add("SetGlobalTexture " + nameID + " " + value);

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex) => DrawRenderer(renderer, material, submeshIndex, -1);
        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass)
            => Add("DrawRenderer " + (renderer != null ? renderer.name : "null") + " " + (material != null ? material.name : "null") + " sub " + submeshIndex + " pass " + shaderPass);
    }
}
