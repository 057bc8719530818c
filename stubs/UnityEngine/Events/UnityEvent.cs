// Stand-in for UnityEngine.Events (Unity engine): UnityEvent/UnityEvent<T..> with runtime listeners, UnityAction delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners: not copied by Instantiate, as in Unity.
        [NonSerialized] protected readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        // Listeners are called in the order added; a listener added or removed during Invoke takes effect next time.
        protected Delegate[] Snapshot() { return m_Calls.ToArray(); }

        // Listeners set in the inspector: serialized, so Instantiate copies them with the target remapped to the clone.
        [Serializable] class PersistentCall { public Object target; public string method; public object[] args; }
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        public void AddPersistentListener(Object target, string methodName, params object[] args) { m_PersistentCalls.Add(new PersistentCall { target = target, method = methodName, args = args ?? new object[0] }); }
        protected void InvokePersistent()
        {
            foreach (var p in m_PersistentCalls.ToArray())
                if (p.target != null)
                    p.target.GetType().GetMethod(p.method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, Array.ConvertAll(p.args, a => a.GetType()), null).Invoke(p.target, p.args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { InvokePersistent(); foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
