// Stand-in for UnityEngine.Material, MaterialPropertyBlock and Shader (Unity engine): properties kept by name/id, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        internal static readonly Dictionary<int, object> Globals = new Dictionary<int, object>();
        internal static void ResetState() { Globals.Clear(); s_keywords.Clear(); }

        Shader(string shaderName) { name = shaderName; }

        // Every shader name is known: the stand-in has no shader files to miss.
        public static Shader Find(string name)
        {
            // Unity returns null for a shader name it cannot find, while this stub makes a new
            // Shader for any non-null name.
            if (name == null) return null;
            if (!s_shaders.TryGetValue(name, out var shader) || shader == null) s_shaders[name] = shader = new Shader(name);
            return shader;
        }

        public static int PropertyToID(string name)
        {
            name = name ?? string.Empty;
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
                return id;
            }
        }

        /// <summary>
        /// This is fixed at 2000 for every shader, while Unity reports the queue that each shader
        /// declares.
        /// </summary>
        public int renderQueue => 2000;

        static readonly HashSet<string> s_keywords = new HashSet<string>();
    }

    // Conversions shared by Material and MaterialPropertyBlock: colours and vectors are the same four numbers.
    internal static class PropertyValues
    {
        public static Vector4 ToVector(object v) => v is Vector4 x ? x : v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : v is float f ? new Vector4(f, f, f, f) : Vector4.zero;
        public static Color ToColor(object v) => v is Color c ? c : v is Vector4 x ? new Color(x.x, x.y, x.z, x.w) : new Color(0f, 0f, 0f, 0f);
        public static float ToFloat(object v) => v is float f ? f : v is int i ? i : 0f;
    }

    public class Material : Object
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        readonly List<string> _keywords = new List<string>();
        Shader _shader;
        [System.NonSerialized] internal Object InstanceOwner;
        int _renderQueue = -1;

        public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : string.Empty; }
        public Material(Material source)
        {
            if (source == null) return;
            _shader = source._shader;
            name = source.name;
            foreach (var kv in source._values) _values[kv.Key] = kv.Value;
            _keywords.AddRange(source._keywords);
            _renderQueue = source._renderQueue;
        }

        public Shader shader { get => _shader; set => _shader = value; }
        public int renderQueue { get => _renderQueue >= 0 ? _renderQueue : (_shader != null ? _shader.renderQueue : 2000); set => _renderQueue = value; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(string name, float value) => _values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetInt(string name, int value) => _values[Shader.PropertyToID(name)] = (float)value;
        public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;
        public void SetVector(string name, Vector4 value) => _values[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => _values[id] = value;
        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;

        object Get(int id) => _values.TryGetValue(id, out var v) ? v : null;
        public float GetFloat(string name) => PropertyValues.ToFloat(Get(Shader.PropertyToID(name)));
        public Color GetColor(string name) => PropertyValues.ToColor(Get(Shader.PropertyToID(name)));
        public Vector4 GetVector(string name) => PropertyValues.ToVector(Get(Shader.PropertyToID(name)));
        public Texture GetTexture(string name) => Get(Shader.PropertyToID(name)) as Texture;

        // Nothing is drawn.
        public bool SetPass(int pass) => true;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        internal void CopyFrom(MaterialPropertyBlock other) { _values.Clear(); if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public void SetColor(int id, Color value) => _values[id] = value;
    }
}
