// Stand-in replacement for DOTween (DG.Tweening): the static entry point, the live tween list that the engine's frame loop advances, delegates and enums.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic, InExpo, OutExpo, OutElastic }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum RotateMode { Fast, FastBeyond360 }

    public static partial class DOTween
    {
        /// <summary>Top-level tweens and sequences that are alive (tweens nested in a sequence are driven by it).</summary>
        internal static readonly List<Tween> live = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0f;
            return Tweener.Make(null, duration, () => from = getter(), e => setter(from + (endValue - from) * e));
        }

        /// <summary>True while a live tween (or a tween inside a live sequence) works on this target.</summary>
        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in live)
                if (!t.killed && !t.completed && t.WorksOn(targetOrId)) return true;
            return false;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = live.ToArray();
            foreach (Tween t in all) t.DoKill(complete);
            return all.Length;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            live.Add(tween);
            return tween;
        }

        /// <summary>Kills (optionally completing first) or completes every live tween on the target; returns how many.</summary>
        internal static int ForTarget(object target, bool kill, bool complete)
        {
            int count = 0;
            foreach (Tween t in live.ToArray())
            {
                if (t.killed || !Tween.Matches(t.target, target)) continue;
                count++;
                if (kill) t.DoKill(complete);
                else { t.Goto(float.MaxValue); t.DoKill(false); }
            }
            return count;
        }

        /// <summary>Called by the engine's frame loop after all Update calls.</summary>
        internal static void EngineTick(float deltaTime, float unscaledDeltaTime)
        {
            if (live.Count == 0) return;
            foreach (Tween t in live.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone()) { t.killed = true; live.Remove(t); continue; }
                try
                {
                    t.Goto(t.elapsed + deltaTime);
                    if (t.completed) t.DoKill(false);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: a tween failed and was killed: " + e);
                    t.killed = true;
                    live.Remove(t);
                }
            }
        }

        /// <summary>Called by EngineHost.Reset(): every tween dies silently.</summary>
        internal static void EngineReset()
        {
            foreach (Tween t in live) t.killed = true;
            live.Clear();
        }
    }
}
