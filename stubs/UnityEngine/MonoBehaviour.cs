// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and yield instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnableCalled, started;

        public bool useGUILayout { get; set; } = true;

        internal override void OnEnabledChanged(bool value)
        {
            if (value) EngineHost.EnableBehaviour(this);
            else EngineHost.DisableBehaviour(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => EngineHost.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineHost.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public partial class YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> waitUntil;
        internal int resumeFrame;
        internal bool endOfFrame;
        internal bool stopped;
        internal bool finished;
        internal bool done => finished || stopped;
    }

    public partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public partial class WaitForFixedUpdate : YieldInstruction { }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed partial class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed partial class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool doneField;
        internal float progressField;
        public bool isDone => doneField;
        public float progress => doneField ? 1f : progressField;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// In this stub, a handler subscribed after Complete has already run is never called. Unity
        /// instead calls a handler registered on an already completed operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { doneField = true; progressField = 1f; completed?.Invoke(this); }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object assetField;
        public Object asset => assetField;
    }
}
