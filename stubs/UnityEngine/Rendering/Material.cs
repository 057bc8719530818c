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

        public int renderQueue => 2000;

        public static void SetGlobalFloat(string name, float value) => Globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int id, float value) => Globals[id] = value;
        public static void SetGlobalInt(string name, int value) => Globals[PropertyToID(name)] = (float)value;
        public static void SetGlobalInt(int id, int value) => Globals[id] = (float)value;
        public static void SetGlobalColor(string name, Color value) => Globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int id, Color value) => Globals[id] = value;
        public static void SetGlobalVector(string name, Vector4 value) => Globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => Globals[id] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => Globals[PropertyToID(name)] = value;
        public static void SetGlobalMatrix(int id, Matrix4x4 value) => Globals[id] = value;
        public static void SetGlobalTexture(string name, Texture value) => Globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int id, Texture value) => Globals[id] = value;
        public static float GetGlobalFloat(string name) => Globals.TryGetValue(PropertyToID(name), out var v) && v is float f ? f : 0f;
        static readonly HashSet<string> s_keywords = new HashSet<string>();
        public static void EnableKeyword(string keyword) => s_keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_keywords.Contains(keyword);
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
        public int lastSetPass = -1;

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

        public bool HasProperty(string name) => _values.ContainsKey(Shader.PropertyToID(name));
        public bool HasProperty(int id) => _values.ContainsKey(id);

        public void SetFloat(string name, float value) => _values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetInt(string name, int value) => _values[Shader.PropertyToID(name)] = (float)value;
        public void SetInt(int id, int value) => _values[id] = (float)value;
        public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => _values[id] = value;
        public void SetVector(string name, Vector4 value) => _values[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => _values[id] = value;
        public void SetMatrix(string name, Matrix4x4 value) => _values[Shader.PropertyToID(name)] = value;
        public void SetMatrix(int id, Matrix4x4 value) => _values[id] = value;
        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => _values[id] = value;

        object Get(int id) => _values.TryGetValue(id, out var v) ? v : null;
        public float GetFloat(string name) => PropertyValues.ToFloat(Get(Shader.PropertyToID(name)));
        public float GetFloat(int id) => PropertyValues.ToFloat(Get(id));
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int id) => (int)GetFloat(id);
        public Color GetColor(string name) => PropertyValues.ToColor(Get(Shader.PropertyToID(name)));
        public Color GetColor(int id) => PropertyValues.ToColor(Get(id));
        public Vector4 GetVector(string name) => PropertyValues.ToVector(Get(Shader.PropertyToID(name)));
        public Vector4 GetVector(int id) => PropertyValues.ToVector(Get(id));
        public Matrix4x4 GetMatrix(string name) => Get(Shader.PropertyToID(name)) is Matrix4x4 m ? m : Matrix4x4.identity;
        public Matrix4x4 GetMatrix(int id) => Get(id) is Matrix4x4 m ? m : Matrix4x4.identity;
        public Texture GetTexture(string name) => Get(Shader.PropertyToID(name)) as Texture;
        public Texture GetTexture(int id) => Get(id) as Texture;

        public void EnableKeyword(string keyword) { if (!_keywords.Contains(keyword)) _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);

        // Nothing is drawn; the pass last selected is remembered.
        public bool SetPass(int pass) { lastSetPass = pass; return true; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> _values = new Dictionary<int, object>();
        public bool isEmpty => _values.Count == 0;
        public void Clear() => _values.Clear();
        internal void CopyFrom(MaterialPropertyBlock other) { _values.Clear(); if (other != null) foreach (var kv in other._values) _values[kv.Key] = kv.Value; }

        public void SetFloat(string name, float value) => _values[Shader.PropertyToID(name)] = value;
        public void SetFloat(int id, float value) => _values[id] = value;
        public void SetInt(string name, int value) => _values[Shader.PropertyToID(name)] = (float)value;
        public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;
        public void SetColor(int id, Color value) => _values[id] = value;
        public void SetVector(string name, Vector4 value) => _values[Shader.PropertyToID(name)] = value;
        public void SetVector(int id, Vector4 value) => _values[id] = value;
        public void SetMatrix(int id, Matrix4x4 value) => _values[id] = value;
        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;
        public void SetTexture(int id, Texture value) => _values[id] = value;
        object Get(int id) => _values.TryGetValue(id, out var v) ? v : null;
        public float GetFloat(string name) => PropertyValues.ToFloat(Get(Shader.PropertyToID(name)));
        public float GetFloat(int id) => PropertyValues.ToFloat(Get(id));
        public Color GetColor(string name) => PropertyValues.ToColor(Get(Shader.PropertyToID(name)));
        public Color GetColor(int id) => PropertyValues.ToColor(Get(id));
        public Vector4 GetVector(string name) => PropertyValues.ToVector(Get(Shader.PropertyToID(name)));
        public Vector4 GetVector(int id) => PropertyValues.ToVector(Get(id));
        public Texture GetTexture(int id) => Get(id) as Texture;
    }
}
