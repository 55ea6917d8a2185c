// Stand-in replacement for DOTween (DG.Tweening): settings, callbacks and controls on tweens and sequences.
namespace DG.Tweening
{
    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Waits this long before starting (inside a sequence, the wait is part of its slot).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>Path tweens: turns the target to look at the point lookAhead (a fraction of the path) ahead.</summary>
        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tweener
        {
            t.lookAhead = lookAhead;
            return t;
        }

        /// <summary>Sets the target that a kill on that object reaches.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Fires whenever the tween is killed, also when it is removed after completing.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        /// <summary>Adds the tween at the end of the sequence; the sequence drives it from then on.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }
    }

    public static partial class TweenExtensions
    {
        /// <summary>Tweens play from creation on.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t.duration <= 0f) return t.completed ? 1f : 0f;
            return t.position / t.duration;
        }
    }
}
