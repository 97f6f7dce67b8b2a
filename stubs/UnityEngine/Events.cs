// Stand-in for the Unity engine (UnityEngine.Events): events whose listeners, and the persistent calls a prefab sets, are really called.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();
        // A prefab's persistent calls: a copy made by Instantiate calls the copy of its target.
        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();
        internal void AddPersistentCall(Object target, string methodName) => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        protected void InvokePersistentCalls() { foreach (var c in persistentCalls.ToArray()) c.target.GetType().GetMethod(c.methodName, Type.EmptyTypes).Invoke(c.target, null); }
        protected void Add(Delegate d) { if (d != null) listeners.Add(d); }
        protected void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        protected Delegate[] Listeners => listeners.ToArray();
        public void RemoveAllListeners() => listeners.Clear();
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { InvokePersistentCalls(); foreach (UnityAction d in Listeners) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        /// <summary>
        /// Runs no persistent calls here, unlike Unity, which runs them along with the added
        /// listeners.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Listeners) d(arg0); }
    }
}
