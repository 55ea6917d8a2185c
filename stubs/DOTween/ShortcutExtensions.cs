// Stand-in replacement for DOTween (DG.Tweening): the DO* shortcuts on transforms, materials and components that the game calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        #region Component
        /// <summary>Kills the live tweens on this target (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, true, complete);
        }

        /// <summary>Jumps the live tweens on this target to their end (their OnComplete fires), then kills them.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            // withCallbacks is ignored in this stub. In DOTween it makes a sequence also fire its
            // inner callbacks.
            return DOTween.ForTarget(target, false, true);
        }
        #endregion

        #region Transform
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return MoveTo(target, false, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return MoveTo(target, true, endValue, duration, snapping);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, false, 0, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, false, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, true, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, true, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return MoveAxis(target, true, 2, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Tweener.Make(target, duration, () => from = target.localScale, e => target.localScale = Lerp(from, endValue, e));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Adds the change to the scale each frame, so it blends with other tweens on the same scale.</summary>
        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 done = Vector3.zero;
            return Tweener.Make(target, duration, null, e =>
            {
                Vector3 now = byValue * e;
                target.localScale += now - done;
                done = now;
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTo(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTo(target, true, endValue, duration, mode);
        }

        /// <summary>Moves from the current position through the waypoints (world space); SetLookAt turns it along the path.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTo(target, false, path, duration, pathType, pathMode, resolution);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTo(target, true, path, duration, pathType, pathMode, resolution);
        }

        /// <summary>Shakes the local rotation around where it started, vibrato times a second, fading out, and ends where it started.
        /// randomness (degrees) turns each swing off the strength's axis.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            Quaternion from = Quaternion.identity;
            Vector3[] keys = null;
            Tweener tween = Tweener.Make(target, duration, () =>
            {
                from = target.localRotation;
                int n = Math.Max(2, (int)(vibrato * duration));
                keys = new Vector3[n + 1];
                keys[0] = keys[n] = Vector3.zero;
                for (int i = 1; i < n; i++)
                {
                    Vector3 key = strength * ((float)(n - i) / n) * (i % 2 == 1 ? 1f : -1f);
                    if (randomness > 0f)
                        key = Quaternion.Euler(UnityEngine.Random.Range(-randomness, randomness), UnityEngine.Random.Range(-randomness, randomness),
                            UnityEngine.Random.Range(-randomness, randomness)) * key;
                    keys[i] = key;
                }
            }, e =>
            {
                float at = Math.Clamp(e, 0f, 1f) * (keys.Length - 1);
                int i = Math.Min((int)at, keys.Length - 2);
                target.localRotation = from * Quaternion.Euler(Lerp(keys[i], keys[i + 1], at - i));
            });
            tween.ease = Ease.Linear; // the keys are the shake's own curve
            return tween;
        }
        #endregion

        #region Material
        /// <summary>Kills the live tweens on this material (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.ForTarget(target, true, complete);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color from = Color.white;
            return Tweener.Make(target, duration, () => from = target.color, e => target.color = Lerp(from, endValue, e));
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            Color from = Color.white;
            return Tweener.Make(target, duration, () => from = target.GetColor(property),
                e => target.SetColor(property, Lerp(from, endValue, e)));
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            float from = 0f;
            return Tweener.Make(target, duration, () => from = target.GetFloat(property),
                e => target.SetFloat(property, from + (endValue - from) * e));
        }
        #endregion

        #region Helpers
        private static Tweener MoveTo(Transform target, bool local, Vector3 endValue, float duration, bool snapping)
        {
            Vector3 from = Vector3.zero;
            return Tweener.Make(target, duration, () => from = local ? target.localPosition : target.position, e =>
            {
                Vector3 p = Lerp(from, endValue, e);
                if (snapping) p = new Vector3(MathF.Round(p.x), MathF.Round(p.y), MathF.Round(p.z));
                if (local) target.localPosition = p; else target.position = p;
            });
        }

        /// <summary>Tweens one axis only; the other axes stay free for other tweens.</summary>
        private static Tweener MoveAxis(Transform target, bool local, int axis, float endValue, float duration, bool snapping)
        {
            float from = 0f;
            return Tweener.Make(target, duration, () =>
            {
                Vector3 p = local ? target.localPosition : target.position;
                from = axis == 0 ? p.x : axis == 1 ? p.y : p.z;
            }, e =>
            {
                Vector3 p = local ? target.localPosition : target.position;
                float v = from + (endValue - from) * e;
                if (snapping) v = MathF.Round(v);
                if (axis == 0) p.x = v; else if (axis == 1) p.y = v; else p.z = v;
                if (local) target.localPosition = p; else target.position = p;
            });
        }

        /// <summary>Fast: the shortest way to the end rotation. FastBeyond360: the euler angles themselves, whole turns included.</summary>
        private static Tweener RotateTo(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.Euler(endValue);
            Vector3 fromEuler = Vector3.zero;
            return Tweener.Make(target, duration, () =>
            {
                from = local ? target.localRotation : target.rotation;
                fromEuler = local ? target.localEulerAngles : target.eulerAngles;
            }, e =>
            {
                Quaternion q = mode == RotateMode.FastBeyond360 ? Quaternion.Euler(Lerp(fromEuler, endValue, e)) : Quaternion.Slerp(from, to, e);
                if (local) target.localRotation = q; else target.rotation = q;
            });
        }

        private static Tweener PathTo(Transform target, bool local, Vector3[] waypoints, float duration, PathType pathType,
            PathMode pathMode, int resolution)
        {
            TweenPath path = null;
            Tweener tween = null;
            tween = Tweener.Make(target, duration, () => path = new TweenPath(local ? target.localPosition : target.position,
                waypoints, pathType, resolution), e =>
            {
                Vector3 p = path.Evaluate(e);
                if (local) target.localPosition = p; else target.position = p;
                if (tween.lookAhead < 0f || pathMode == PathMode.Ignore) return;
                Vector3 dir = path.Evaluate(Math.Min(e + tween.lookAhead, 1f)) - p;
                if (dir.sqrMagnitude < 1e-10f) return;
                if (local) target.localRotation = Quaternion.LookRotation(dir); else target.rotation = Quaternion.LookRotation(dir);
            });
            return tween;
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        private static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        #endregion
    }
}
