// Stand-in for the Unity engine (UnityEngine): animation. Nothing is sampled onto transforms; an Animation
// plays its clips over time (wrap mode, speed, cross-fades as plain switches) and sends each AnimationEvent by
// SendMessage when the clip's time passes it. An Animator keeps its parameters and the state last played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public sealed partial class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public sealed partial class AnimationClip : Object
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public AnimationEvent[] events { get => eventList.ToArray(); set { eventList.Clear(); eventList.AddRange(value); } }
        public void AddEvent(AnimationEvent e) => eventList.Add(e);
    }

    public sealed partial class AnimationState
    {
        internal Animation owner;
        internal float lastEventTime = -1f;
        internal bool playing;
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float weight { get; set; } = 1f;
        public bool enabled { get => playing; set => playing = value; }
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        [NonSerialized] private List<AnimationState> states;
        private AnimationClip clipField;
        private List<(AnimationClip clip, string name)> clipList = new List<(AnimationClip, string)>();
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public Animation() { EngineHost.FrameTick += Tick; }

        public AnimationClip clip { get => clipField; set { clipField = value; if (value != null && GetClip(value.name) == null) AddClip(value, value.name); } }
        public bool isPlaying => States.Any(s => s.playing);
        public AnimationState this[string name] => States.FirstOrDefault(s => s.name == name);
        public int GetClipCount() => States.Count;

        private List<AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new List<AnimationState>();
                foreach (var (c, n) in clipList) states.Add(new AnimationState { owner = this, clip = c, name = n, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode });
                return states;
            }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            if (c == null) return;
            clipList.RemoveAll(x => x.name == newName);
            clipList.Add((c, newName));
            States.RemoveAll(s => s.name == newName);
            States.Add(new AnimationState { owner = this, clip = c, name = newName, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode });
        }
        public void RemoveClip(string clipName) { clipList.RemoveAll(x => x.name == clipName); States.RemoveAll(s => s.name == clipName); }
        public AnimationClip GetClip(string name) => clipList.FirstOrDefault(x => x.name == name).clip;

        public bool Play() => clipField != null && Play(clipField.name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var state = this[animation];
            if (state == null) { Debug.LogWarning($"The animation state {animation} could not be played because it couldn't be found!"); return false; }
            foreach (var s in States) if (s != state) s.playing = false;
            state.time = 0f; state.lastEventTime = -1f; state.playing = true;
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        /// <summary>
        /// A queued clip starts only if nothing is playing; otherwise it is never played, unlike
        /// Unity, which starts it once the playing clips end.
        /// </summary>
        public AnimationState PlayQueued(string animation) { var s = this[animation]; if (s != null && !isPlaying) Play(animation); return s; }
        public void Stop() { foreach (var s in States) { s.playing = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.playing = false; s.time = 0f; } }
        public bool IsPlaying(string name) => this[name]?.playing == true;
        public void Rewind() { foreach (var s in States) s.time = 0f; }
        public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0f; }
        /// <summary>Nothing is drawn, so sampling the pose has nothing to do.</summary>
        public void Sample() { }

        public IEnumerator GetEnumerator() => States.ToList().GetEnumerator();

        internal override void OnOwnerActivated() { if (playAutomatically && clipField != null && !isPlaying) Play(); }

        private void Tick(float dt)
        {
            if (destroyed) { EngineHost.FrameTick -= Tick; return; }
            if (owner == null || owner.state != GameObject.LifeState.Live || !isActiveAndEnabled) return;
            foreach (var s in States.ToList())
            {
                if (!s.playing || s.speed == 0f) continue;
                var len = s.length;
                var t = s.time + dt * s.speed;
                // PingPong wraps back to the start like Loop in this stub, where Unity plays the
                // clip forward and backward in turn.
                var loop = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong;
                if (loop && len > 0f && t >= len)
                {
                    FireEvents(s, len);
                    s.lastEventTime = -1f;
                    t %= len;
                }
                else if (!loop && t >= len)
                {
                    s.time = len;
                    FireEvents(s, len);
                    if (s.wrapMode != WrapMode.ClampForever) { s.playing = false; s.time = 0f; }
                    continue;
                }
                s.time = t;
                FireEvents(s, t);
                if (destroyed) return;
            }
        }

        private void FireEvents(AnimationState s, float upTo)
        {
            if (s.clip == null) return;
            foreach (var e in s.clip.events.OrderBy(e => e.time))
            {
                if (e.time <= s.lastEventTime || e.time > upTo) continue;
                s.lastEventTime = e.time;
                if (destroyed || owner == null) return;
                // Only one argument is sent, the first that is set in the order string, object,
                // float, int, with 0 and empty counting as unset. Unity instead passes the
                // parameter that matches the receiving method's parameter type.
                object arg = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
                    : e.objectReferenceParameter != null ? e.objectReferenceParameter
                    : e.floatParameter != 0f ? e.floatParameter
                    : e.intParameter != 0 ? (object)e.intParameter : null;
                owner.SendMessage(e.functionName, arg, SendMessageOptions.RequireReceiver);
            }
            s.lastEventTime = Mathf.Max(s.lastEventTime, upTo);
        }
    }

    /// <summary>An editor asset; the host builds it with EngineHost.CreateAnimatorController: the default state
    /// and the transitions that a trigger starts.</summary>
    public partial class RuntimeAnimatorController : Object
    {
        internal string defaultState;
        internal (string from, string trigger, string to)[] transitions = new (string, string, string)[0];
    }

    public partial struct AnimatorStateInfo
    {
        internal string stateName;
        internal float time;
        internal float stateLength;
        public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
        public int shortNameHash => Animator.StringToHash(stateName ?? "");
        public float normalizedTime => stateLength > 0f ? time / stateLength : time;
        public float length => stateLength;
    }

    /// <summary>The Animator keeps its parameters and the state last played. At its update after the scripts'
    /// Update it takes a transition of its controller from the current state on a set trigger and consumes the
    /// trigger; clips and their events are not played (the host sends an animation event's message itself).</summary>
    public partial class Animator : Behaviour
    {
        [NonSerialized] private Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] private string stateName;
        [NonSerialized] private float stateStart;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var ch in name) h = h * 31 + ch; return h; } }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        /// <summary>
        /// Layer and normalizedTime are ignored, so the state always starts now from zero, unlike
        /// Unity, which can start it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { this.stateName = stateName; stateStart = Time.time; }
        /// <summary>
        /// This switches at once and ignores transitionDuration, where Unity blends into the state
        /// over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer) => Play(stateName, layer);
        /// <summary>
        /// stateLength is left at 0 here, so length reads 0 and normalizedTime gives the seconds
        /// since the state started, times speed. Unity gives the state's normalized time instead,
        /// which is 1 at the end of one cycle.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { stateName = State, time = (Time.time - stateStart) * speed };
        private string State => stateName ?? runtimeAnimatorController?.defaultState ?? "";

        public Animator() { EngineHost.FrameTick += Tick; }

        private void Tick(float dt)
        {
            if (destroyed) { EngineHost.FrameTick -= Tick; return; }
            if (!isActiveAndEnabled || !gameObject.awakened || runtimeAnimatorController == null) return;
            var from = State;
            foreach (var t in runtimeAnimatorController.transitions)
                if (t.from == from && GetBool(t.trigger)) { parameters[t.trigger] = false; Play(t.to); return; }
        }

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }
}
