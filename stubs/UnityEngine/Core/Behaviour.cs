// Stand-in for UnityEngine.Behaviour, MonoBehaviour, ScriptableObject, coroutines and yield instructions (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledField = true;
        public bool enabled
        {
            get => enabledField;
            set { if (enabledField == value) return; enabledField = value; if (go != null) EngineHost.Refresh(go, this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time, rate = -1 });
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloner.Create(type);
            EngineHost.scriptables.Add(so);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float prog;
        public bool isDone => done;
        public float progress => done ? 1f : prog;
        /// <summary>
        /// Only stored: nothing here reads it, whereas in Unity false holds a scene load at 0.9
        /// progress.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { if (done) return; done = true; prog = 1f; completed?.Invoke(this); }
    }

    internal enum CoroutineWait { Frame, Fixed, EndOfFrame }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
        internal void Stop()
        {
            done = true; stack.Clear(); EngineHost.coroutines.Remove(this);
            foreach (var c in EngineHost.coroutines.ToArray()) if (c.wait == this && !c.done) c.Step();
        }

        internal bool Ready(CoroutineWait phase)
        {
            if (done) return false;
            if (phase == CoroutineWait.Frame && Time.frameCount <= yieldFrame) return false;
            switch (wait)
            {
                case WaitForFixedUpdate _: return phase == CoroutineWait.Fixed;
                case WaitForEndOfFrame _: return phase == CoroutineWait.EndOfFrame;
                case WaitForSeconds _: return phase == CoroutineWait.Frame && Time.time + 1e-5f >= waitUntil;
                case Coroutine c: return phase == CoroutineWait.Frame && c.done;
                case AsyncOperation a: return phase == CoroutineWait.Frame && a.isDone;
                case CustomYieldInstruction y: return phase == CoroutineWait.Frame && !y.keepWaiting;
                default: return phase == CoroutineWait.Frame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                if (!Object.Alive(owner) || !owner.gameObject.activeInHierarchy) { Stop(); return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { stack.Push(nested); continue; }
                wait = cur;
                yieldFrame = Time.frameCount;
                if (cur is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}
