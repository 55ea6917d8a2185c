namespace DRATEREX.Base.Tween
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Runs the motions queued on its Transform one after the other, over frames.
    /// Each motion starts from the value the Transform has when its turn comes, follows its ease
    /// and calls its onMotionFinished when it ends. DPTweenTransform adds this component when needed.
    /// </summary>
    public class DPTweenObjManager : MonoBehaviour
    {
        /// <summary>How many times a shake swings to each side and back.</summary>
        private const int SHAKE_SWINGS = 5;

        private readonly Queue<DPTweenMotionParams> motions = new Queue<DPTweenMotionParams>();
        private DPTweenMotionParams current;
        private Vector3 startVector;
        private float elapsed;

        /// <summary>
        /// Queues the motion: it runs once those queued before it have ended or been stopped.
        /// </summary>
        public void RunMotion(DPTweenMotionParams motionParams)
        {
            motions.Enqueue(motionParams);
        }

        /// <summary>
        /// Stops the running motion and drops the queued ones. No onMotionFinished is called.
        /// </summary>
        public void StopAll()
        {
            motions.Clear();
            current = null;
        }

        /// <summary>
        /// Stops the running motion where it is (no onMotionFinished); the next queued one starts.
        /// </summary>
        public void StopCurrent()
        {
            current = null;
        }

        private void Update()
        {
            if (current == null)
            {
                if (motions.Count == 0) return;
                current = motions.Dequeue();
                startVector = Read(current);
                if (current.motionType == DPTweenMotionType.SCALE && current.transformType == DPTweenMotionTransformType.RECT)
                    current.targetVector.z = startVector.z;
                elapsed = 0f;
            }

            DPTweenMotionParams motion = current;
            elapsed += Time.deltaTime;
            float progress = motion.duration > 0f ? Mathf.Clamp01(elapsed / motion.duration) : 1f;
            Write(motion, Evaluate(motion, progress));
            if (progress < 1f) return;

            current = null;
            if (motion.onMotionFinished != null) motion.onMotionFinished();
        }

        private Vector3 Evaluate(DPTweenMotionParams motion, float progress)
        {
            bool shake = motion.motionType == DPTweenMotionType.SHAKE;
            if (progress >= 1f) return shake ? startVector : motion.targetVector;

            float eased = DPTweenEasing.GetEasingFactor(motion.easeType, progress, 0f, 1f, 1f);
            if (!shake) return Vector3.LerpUnclamped(startVector, motion.targetVector, eased);

            // A shake swings along its axis and dies down as its ease goes from 0 to 1.
            float offset = Mathf.Sin(progress * SHAKE_SWINGS * 2f * Mathf.PI) * motion.magnitude * (1f - eased);
            return startVector + (motion.axis == RectTransform.Axis.Horizontal ? Vector3.right : Vector3.up) * offset;
        }

        private bool IsAnchored(DPTweenMotionParams motion)
        {
            return motion.transformType == DPTweenMotionTransformType.RECT && motion.motionSpace == DPTweenMotionSpace.LOCAL && transform is RectTransform;
        }

        private Vector3 Read(DPTweenMotionParams motion)
        {
            bool local = motion.motionSpace == DPTweenMotionSpace.LOCAL;
            switch (motion.motionType)
            {
                case DPTweenMotionType.SCALE:
                    return transform.localScale;
                case DPTweenMotionType.ROTATE:
                    return local ? transform.localEulerAngles : transform.eulerAngles;
                default:
                    if (IsAnchored(motion)) return ((RectTransform)transform).anchoredPosition;
                    return local ? transform.localPosition : transform.position;
            }
        }

        private void Write(DPTweenMotionParams motion, Vector3 value)
        {
            bool local = motion.motionSpace == DPTweenMotionSpace.LOCAL;
            switch (motion.motionType)
            {
                case DPTweenMotionType.SCALE:
                    transform.localScale = value;
                    break;
                case DPTweenMotionType.ROTATE:
                    if (local) transform.localEulerAngles = value;
                    else transform.eulerAngles = value;
                    break;
                default:
                    if (IsAnchored(motion)) ((RectTransform)transform).anchoredPosition = value;
                    else if (local) transform.localPosition = value;
                    else transform.position = value;
                    break;
            }
        }
    }
}
