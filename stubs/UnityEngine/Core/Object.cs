// Stand-in for UnityEngine.Object (Unity engine): names, Unity null semantics, Destroy, Instantiate (hierarchy clone with reference remapping), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's HideFlags values are named, with Unity's numbers; None, HideInHierarchy
    /// and the other single flags have no name here.
    /// </summary>
    public enum HideFlags { DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int s_nextId;
        internal bool destroyed;
        internal float destroyAt = -1;
        string _name = "";
        readonly int _id = ++s_nextId;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string v) => _name = v ?? "";
        public HideFlags hideFlags { get; set; }
        public override string ToString() => Alive(this) ? name + " (" + GetType().FullName + ")" : "null";

        internal static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !Alive(this);
        public override int GetHashCode() => _id;

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            float at = Time.time + Math.Max(0f, t);
            if (obj.destroyAt < 0 || at < obj.destroyAt) obj.destroyAt = at;
            if (!EngineHost.pendingDestroy.Contains(obj)) EngineHost.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!Alive(go)) return;
            // Unity keeps only root objects this way and warns for a child; here a child's whole
            // root hierarchy is moved to the DontDestroyOnLoad scene.
            go = go.transform.root.gameObject;
            go.SetScene(SceneManager.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => EngineHost.AllObjects(type, false).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)CloneObject(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)CloneObject(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)CloneObject(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)CloneObject(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)CloneObject(original, parent, true, position, rotation);

        static Object CloneObject(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (srcGo == null)
            {
                var copy = (Object)Cloner.Create(original.GetType());
                map[original] = copy;
                Cloner.CopyFields(original, copy, map, typeof(Object));
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) EngineHost.scriptables.Add(so);
                return copy;
            }
            var pairs = new List<(Component, Component)>();
            GameObject clone;
            EngineHost.suspend++;
            try
            {
                clone = CloneTree(srcGo, map, pairs);
                foreach (var (a, b) in pairs)
                    Cloner.CopyFields(a, b, map, a is Transform ? typeof(Transform) : null);
                clone.name = srcGo.name + "(Clone)";
                Transform t = clone.transform, st = srcGo.transform;
                clone.SetScene(parent != null ? parent.gameObject.sceneData : SceneManager.SceneForNew);
                if (parent != null)
                {
                    // World-space placement restores only position and rotation here; the copied
                    // local scale stays, whereas Unity also keeps the original's world scale under
                    // the new parent.
                    if (worldSpace && pos == null) { t.SetParent(parent, false); t.position = st.position; t.rotation = st.rotation; }
                    else t.SetParent(parent, false);
                }
                if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            }
            finally { EngineHost.suspend--; }
            EngineHost.Refresh(clone);
            return map.TryGetValue(original, out var r) ? (Object)r : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform.GetType(), false);
            go.activeSelfField = src.activeSelfField; go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic;
            Transform t = go.transform, st = src.transform;
            t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
            map[src] = go; map[st] = t;
            pairs.Add((st, t));
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var c2 = (Component)Cloner.Create(c.GetType());
                go.Attach(c2);
                if (c is Behaviour b) ((Behaviour)c2).enabledField = b.enabledField;
                map[c] = c2; pairs.Add((c, c2));
            }
            foreach (Transform ch in st.children.ToArray())
            {
                var cg = CloneTree(ch.gameObject, map, pairs);
                cg.transform.parentT = t; t.children.Add(cg.transform);
            }
            return go;
        }
    }

    // Copies serialized state from one object to another, remapping references through the map.
    internal static class Cloner
    {
        static readonly Assembly Stubs = typeof(Object).Assembly;
        static readonly HashSet<Type> EngineTypes = new HashSet<Type> { typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject) };

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        // stopAt: only fields declared below this type are copied (null: all but the engine's own bookkeeping).
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stopAt, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                if (EngineTypes.Contains(t)) continue;
                bool standIn = t.Assembly == Stubs;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!standIn && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(SerializeReference), true)))) continue;
                    if (!standIn && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        internal static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 8) return v;
            // Structs come back as they are, so Object references inside them are not remapped to
            // the clone, unlike Unity's serialization of [Serializable] structs.
            if (t.IsValueType) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in d) nd[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
            {
                var n = Create(t);
                map[v] = n;
                CopyFields(v, n, map, null, depth + 1);
                return n;
            }
            // Other references, such as an instance of a class without [Serializable], are shared
            // by original and clone, while Unity does not serialize such fields at all.
            return v;
        }
    }
}
