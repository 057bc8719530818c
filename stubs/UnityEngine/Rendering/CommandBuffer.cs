// Stand-in for UnityEngine.Rendering.CommandBuffer and its identifiers (Unity engine): commands are recorded in order, not executed on a GPU.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeImageEffectsOpaque = 12
    }

    public enum BuiltinRenderTextureType
    {
        PropertyName = -4
    }

    public struct RenderTargetIdentifier
    {
        public readonly BuiltinRenderTextureType type;
        public readonly int nameID;
        public readonly Texture texture;
        public RenderTargetIdentifier(int nameID) { type = BuiltinRenderTextureType.PropertyName; this.nameID = nameID; texture = null; }
        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);
        public override string ToString() => texture != null ? "texture " + texture.name : nameID >= 0 ? "id " + nameID : type.ToString();
    }

    public class CommandBuffer
    {
        public string name = "";
        // What was recorded, one line per command, in order.
        public readonly List<string> Commands = new List<string>();
        readonly HashSet<int> _temporaries = new HashSet<int>();

        public void Clear() { Commands.Clear(); _temporaries.Clear(); }

        void Add(string command) => Commands.Add(command);

        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter) => GetTemporaryRT(nameID, width, height, depthBuffer, filter, RenderTextureFormat.Default, RenderTextureReadWrite.Default, 1);
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
            // Width and height are recorded exactly as given, whereas Unity reads -1 as the
            // camera's pixel width and -x as that width divided by x.
            _temporaries.Add(nameID);
            Add("GetTemporaryRT " + nameID + " " + width + "x" + height + " depth " + depthBuffer + " " + filter + " " + format + " aa " + antiAliasing);
        }
        public void ReleaseTemporaryRT(int nameID) { _temporaries.Remove(nameID); Add("ReleaseTemporaryRT " + nameID); }

        public void SetRenderTarget(RenderTargetIdentifier rt) => Add("SetRenderTarget " + rt);
        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor) => Add("ClearRenderTarget " + clearDepth + " " + clearColor + " " + backgroundColor);

        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest) => Add("Blit " + source + " -> " + dest);
        public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat, int pass) => Add("Blit " + source + " -> " + dest + " " + (mat != null ? mat.name : "null") + " pass " + pass);

        public void SetGlobalColor(int nameID, Color value) => Add("SetGlobalColor " + nameID + " " + value);
        public void SetGlobalVector(int nameID, Vector4 value) => Add("SetGlobalVector " + nameID + " " + value);

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex)
            => Add("DrawRenderer " + (renderer != null ? renderer.name : "null") + " " + (material != null ? material.name : "null") + " sub " + submeshIndex + " pass -1");
    }
}
