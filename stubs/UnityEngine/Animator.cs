// Stand-in for the Unity engine (UnityEngine): the Animator keeps its parameters and the state last played;
// nothing is animated. Its controller is an editor asset, so the host builds it with
// EngineHost.CreateAnimatorController: the default state and the transitions that a trigger starts. At its
// update after the scripts' Update, the Animator takes a transition from its current state on a set trigger
// and consumes the trigger, as the engine does; a trigger no transition uses stays set. Clips and their
// events are not played: the host sends an animation event's message itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal string defaultState;
        internal (string from, string trigger, string to)[] transitions = new (string, string, string)[0];
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state != null && (name == state || name == "Base Layer." + state);
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private string state;
        [NonSerialized] private readonly HashSet<string> triggers = new HashSet<string>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public Animator() { EngineHost.FrameTick += Tick; }

        private string State => state ?? runtimeAnimatorController?.defaultState;
        public void Play(string stateName) => Play(stateName, -1);
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity) => state = stateName;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = State };

        private void Tick(float dt)
        {
            if (destroyed) { EngineHost.FrameTick -= Tick; return; }
            if (!isActiveAndEnabled || !gameObject.awakened || runtimeAnimatorController == null) return;
            var from = State;
            foreach (var t in runtimeAnimatorController.transitions)
                if (t.from == from && triggers.Remove(t.trigger)) { state = t.to; return; }
        }
    }
}
