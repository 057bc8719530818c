using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using FMODUnity;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.XR;

// Every test starts from a fresh engine, as a new run of the game would: the objects of the last test get
// OnDisable/OnDestroy, the stand-ins' state is cleared, and the game's and the mod's statics are put back as the
// process started them.
public abstract class GameTest
{
    /// <summary>
    /// Each static field keeps its start value and, for collections, a copy of its contents,
    /// because the same object can be changed in place later.
    /// </summary>
    static readonly List<(FieldInfo Field, object Value, object Content)> Initial = new List<(FieldInfo, object, object)>();

    [ModuleInitializer]
    internal static void ReadInitialStatics()
    {
        // Reading a static field runs its type's static constructor, so the recorded value is the
        // initialised one.
        foreach (var type in typeof(Player_Manager).Assembly.GetTypes())
        {
            // Open generic types cannot be read without type arguments, so they are skipped along
            // with compiler-generated types.
            if (type.ContainsGenericParameters || type.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Constants have no storage to set back.
                if (field.IsLiteral) continue;
                object value = field.GetValue(null);
                // A string is enumerable but cannot change, so only arrays, dictionaries and other
                // enumerables get a copy of their contents.
                object content = value is Array array ? array.Clone()
                    : value is IDictionary map ? map.Cast<DictionaryEntry>().Cast<object>().ToArray()
                    : value is IEnumerable items && !(value is string) ? items.Cast<object>().ToArray() : null;
                Initial.Add((field, value, content));
            }
        }
    }

    protected GameTest()
    {
        Clear();
    }

    // A trigger action on its own object, built like a scene (Awake after the fields), then a frame for its Start.
    protected static T Action<T>(Action<T> setup = null) where T : TriggerAction
    {
        T action = null;
        EngineHost.Build(() =>
        {
            action = new GameObject(typeof(T).Name).AddComponent<T>();
            setup?.Invoke(action);
        });
        EngineHost.RunFrame();
        return action;
    }

    // What a new run of the game starts from (also between the two runs of a restart test).
    protected static void Clear()
    {
        foreach (var gameObject in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            // Any exception is swallowed so that one object cannot stop the rest of the sweep.
            try { UnityEngine.Object.DestroyImmediate(gameObject); } catch (Exception) { }
        }
        EngineHost.Reset();
        Input.Reset();
        Physics.ResetState();
        ReInput.Reset();
        SteamClient.Reset();
        RuntimeManager.Reset();
        XRStandIn.Reset();
        UnityEngine.Rendering.RenderingStandIn.Reset();
        foreach (var (field, value, content) in Initial)
        {
            // A readonly field cannot be assigned, but its object's contents are still put back
            // below.
            if (!field.IsInitOnly) field.SetValue(null, value);
            if (content == null) continue;
            // The copy goes into the same instance, because readonly fields and earlier references
            // still point at it.
            if (value is Array array) Array.Copy((Array)content, array, array.Length);
            else if (value is IDictionary map) { map.Clear(); foreach (DictionaryEntry entry in (object[])content) map.Add(entry.Key, entry.Value); }
            else if (value is IList list) { list.Clear(); foreach (var item in (object[])content) list.Add(item); }
            else
            {
                var type = value.GetType();
                // Sets, queues and stacks are emptied and refilled through whichever of Add,
                // Enqueue or Push they have.
                type.GetMethod("Clear", Type.EmptyTypes)?.Invoke(value, null);
                var add = type.GetMethod("Add") ?? type.GetMethod("Enqueue") ?? type.GetMethod("Push");
                if (add != null) foreach (var item in (object[])content) add.Invoke(value, new[] { item });
            }
        }
    }
}
