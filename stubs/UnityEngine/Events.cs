// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction, invoked for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();
        /// <summary>Listeners wired while a scene or prefab is built, as the editor wires them: they are
        /// serialized, so Instantiate copies them onto the clone's objects.</summary>
        [NonSerialized] internal readonly List<Delegate> persistent = new List<Delegate>();
        internal void Add(Delegate call) { listeners.Add(call); if (EngineHost.Building) persistent.Add(call); }
        public void RemoveAllListeners() => listeners.RemoveAll(l => !persistent.Contains(l));
        /// <summary>
        /// Always 0 in this stub, even for listeners kept in the persistent list; Unity returns the
        /// number of listeners wired in the editor.
        /// </summary>
        public int GetPersistentEventCount() => 0;
        protected void Invoke(params object[] args)
        {
            foreach (var l in listeners.ToArray()) l.DynamicInvoke(args);
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) ((UnityAction)l)(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) ((UnityAction<T0>)l)(arg0); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToArray()) ((UnityAction<T0, T1>)l)(arg0, arg1); }
    }
}
