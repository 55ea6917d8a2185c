// Stand-in replacement for DOTween (DG.Tweening): tweens, sequences, easing curves and paths.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract partial class Tween
    {
        internal object target;
        internal float delay, duration;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal bool started, completed, killed;
        internal float elapsed;   // local time, delay included
        internal float position;  // time into the tween itself, 0..duration

        internal abstract void Startup();
        internal abstract void Apply(float pos);

        /// <summary>Moves the tween forward to the given local time (delay included), firing its callbacks.</summary>
        internal void Goto(float time)
        {
            if (killed || completed) return;
            elapsed = time;
            if (time < delay) return;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (killed) return;
            }
            position = Math.Min(time - delay, duration);
            Apply(position);
            onUpdate?.Invoke();
            if (killed || position < duration) return;
            completed = true;
            onComplete?.Invoke();
        }

        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete) Goto(float.MaxValue);
            if (killed) return;
            killed = true;
            DOTween.live.Remove(this);
            onKill?.Invoke();
        }

        /// <summary>Unity's rule: a destroyed object equals null.</summary>
        internal virtual bool TargetGone()
        {
            return target is UnityEngine.Object o && o == null;
        }

        internal virtual bool WorksOn(object obj)
        {
            return Matches(target, obj);
        }

        /// <summary>As in DOTween, a kill reaches the tweens whose target is that very object (a renderer's kill does not reach its material's tweens).</summary>
        internal static bool Matches(object tweenTarget, object obj)
        {
            if (tweenTarget == null || obj == null) return false;
            return ReferenceEquals(tweenTarget, obj);
        }
    }

    public partial class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> setter;   // receives the eased factor
        internal float lookAhead = -1f;  // path tweens: SetLookAt

        internal static Tweener Make(object target, float duration, Action startup, Action<float> setter)
        {
            return DOTween.Add(new Tweener { target = target, duration = duration, startup = startup, setter = setter });
        }

        internal override void Startup()
        {
            startup?.Invoke();
        }

        internal override void Apply(float pos)
        {
            setter(duration > 0f ? Easing.Evaluate(ease, pos / duration) : 1f);
        }
    }

    public sealed partial class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        internal readonly List<float> starts = new List<float>();

        internal Sequence() { }

        internal void Add(Tween t)
        {
            DOTween.live.Remove(t);
            starts.Add(duration);
            items.Add(t);
            duration += t.delay + t.duration;
        }

        internal override void Startup() { }

        /// <summary>
        /// The sequence's own ease is never applied here: children get the raw position, unlike
        /// DOTween, where an ease set on a Sequence shapes its whole timeline.
        /// </summary>
        internal override void Apply(float pos)
        {
            for (int i = 0; i < items.Count && !killed; i++)
                if (pos >= starts[i]) items[i].Goto(pos >= duration ? float.MaxValue : pos - starts[i]);
        }

        internal override bool TargetGone()
        {
            return items.Exists(t => !t.completed && t.TargetGone());
        }

        internal override bool WorksOn(object obj)
        {
            return items.Exists(t => !t.completed && !t.killed && Matches(t.target, obj));
        }
    }

    internal static partial class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    const float period = 0.3f;
                    return MathF.Pow(2f, -10f * t) * MathF.Sin((t - period / 4f) * (2f * MathF.PI) / period) + 1f;
                // Any ease not listed above runs linear in this stub, unlike DOTween, which gives
                // each of its eases its own curve.
                default: return t;
            }
        }
    }

    /// <summary>A path through points, walked at constant speed (by arc length).</summary>
    internal sealed partial class TweenPath
    {
        private readonly Vector3[] points;
        private readonly bool curved;
        private readonly List<float> parameters = new List<float>();
        private readonly List<float> lengths = new List<float>();

        internal TweenPath(Vector3 start, Vector3[] waypoints, PathType type, int resolution)
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            waypoints.CopyTo(points, 1);
            curved = type == PathType.CatmullRom;
            int steps = curved ? Math.Max(1, resolution) : 1;
            float total = 0f;
            Vector3 last = start;
            parameters.Add(0f);
            lengths.Add(0f);
            for (int seg = 0; seg < points.Length - 1; seg++)
                for (int k = 1; k <= steps; k++)
                {
                    float p = seg + (float)k / steps;
                    Vector3 here = At(p);
                    total += (here - last).magnitude;
                    last = here;
                    parameters.Add(p);
                    lengths.Add(total);
                }
        }

        /// <summary>Point at a fraction (0..1) of the path's length.</summary>
        internal Vector3 Evaluate(float fraction)
        {
            float total = lengths[lengths.Count - 1];
            if (points.Length < 2 || total <= 0f) return points[points.Length - 1];
            float at = Math.Clamp(fraction, 0f, 1f) * total;
            int i = lengths.BinarySearch(at);
            if (i >= 0) return At(parameters[i]);
            i = ~i;
            float span = lengths[i] - lengths[i - 1];
            float f = span > 0f ? (at - lengths[i - 1]) / span : 0f;
            return At(parameters[i - 1] + (parameters[i] - parameters[i - 1]) * f);
        }

        private Vector3 At(float p)
        {
            int n = points.Length;
            if (n == 1) return points[0];
            int seg = Math.Min((int)p, n - 2);
            float t = p - seg;
            Vector3 p1 = points[seg], p2 = points[seg + 1];
            if (!curved) return p1 + (p2 - p1) * t;
            Vector3 p0 = points[Math.Max(seg - 1, 0)], p3 = points[Math.Min(seg + 2, n - 1)];
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
