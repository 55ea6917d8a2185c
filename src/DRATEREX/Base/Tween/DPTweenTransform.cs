namespace DRATEREX.Base.Tween
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Class that holds the Transform and RectTransform tween extensions
    /// </summary>
    public static class DPTweenTransform
    {
        public const float DEFAULT_DURATION = 1f;

        /// <summary>
        /// Stops all Tween related to the following Transform
        /// </summary>
        public static void StopAll(this Transform transform)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager != null)
                manager.StopAll();
        }

        /// <summary>
        /// Stops the current active Tween from a sequence of Tweens.
        /// Continues the rest of the sequence.
        /// </summary>
        public static void StopCurrent(this Transform transform)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager != null)
                manager.StopCurrent();
        }

        #region MOVE
        /// <summary>
        /// Creates a new Tween that will move the Transform to the global target position
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMove(this Transform transform, Vector3 globalTargetPos, UnityAction onMotionFinished = null)
        {
            PrepareGlobalMoveMotion(transform, globalTargetPos, DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the Transform to the global target position
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMove(this Transform transform, Vector3 globalTargetPos, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareGlobalMoveMotion(transform, globalTargetPos, DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the Transform to the global target position
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMove(this Transform transform, Vector3 globalTargetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareGlobalMoveMotion(transform, globalTargetPos, duration, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the Transform to the local target position
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMoveLocal(this Transform transform, Vector3 localTargetPos, UnityAction onMotionFinished = null)
        {
            PrepareLocalMoveMotion(transform, localTargetPos, DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the Transform to the local target position
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMoveLocal(this Transform transform, Vector3 localTargetPos, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareLocalMoveMotion(transform, localTargetPos, DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the Transform to the local target position
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMoveLocal(this Transform transform, Vector3 localTargetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareLocalMoveMotion(transform, localTargetPos, duration, easeType, onMotionFinished);
        }
        #endregion

        #region SCALE
        /// <summary>
        /// Creates a new Tween that will scale the Transform to the target scale.
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPScale(this Transform transform, Vector3 targetScale, UnityAction onMotionFinished = null)
        {
            PrepareScaleMotion(transform, targetScale, DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will scale the Transform to the target scale.
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPScale(this Transform transform, Vector3 targetScale, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareScaleMotion(transform, targetScale, DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will scale the Transform to the target scale.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPScale(this Transform transform, Vector3 targetScale, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareScaleMotion(transform, targetScale, duration, easeType, onMotionFinished);
        }
        #endregion

        #region ROTATE
        /// <summary>
        /// Creates a new Tween that will rotate the Transform to the target rotation.
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPRotate(this Transform transform, Vector3 targetRot, UnityAction onMotionFinished = null)
        {
            PrepareRotateMotion(transform, targetRot, DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will rotate the Transform to the target rotation.
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPRotate(this Transform transform, Vector3 targetRot, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareRotateMotion(transform, targetRot, DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will rotate the Transform to the target rotation.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPRotate(this Transform transform, Vector3 targetRot, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareRotateMotion(transform, targetRot, duration, easeType, onMotionFinished);
        }
        #endregion

        #region SHAKE
        /// <summary>
        /// Creates a new Tween that will shake the Transform.
        /// Default values are: Duration = 1f; Magntitude = 10f;
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPShake(this Transform transform, RectTransform.Axis axis, float magnitude = 10f, UnityAction onMotionFinished = null)
        {
            PrepareShakeMotion(transform, axis, DEFAULT_DURATION, magnitude, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will shake the Transform.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPShake(this Transform transform, RectTransform.Axis axis, float duration, float magnitude, UnityAction onMotionFinished = null)
        {
            PrepareShakeMotion(transform, axis, duration, magnitude, onMotionFinished);
        }
        #endregion

        #region Shake, Rotate, Scale, MoveLocal, MoveGlobal
        private static void PrepareShakeMotion(Transform transform, RectTransform.Axis axis, float duration, float magnitude, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                duration = duration,
                magnitude = magnitude,
                axis = axis,
                onMotionFinished = onMotionFinished,
                motionSpace = DPTweenMotionSpace.LOCAL,
                transformType = DPTweenMotionTransformType.GENERAL,
                motionType = DPTweenMotionType.SHAKE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareRotateMotion(Transform transform, Vector3 targetRot, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetRot,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                transformType = DPTweenMotionTransformType.GENERAL,
                motionType = DPTweenMotionType.ROTATE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareScaleMotion(Transform transform, Vector3 targetScale, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetScale,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                transformType = DPTweenMotionTransformType.GENERAL,
                motionType = DPTweenMotionType.SCALE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareLocalMoveMotion(Transform transform, Vector3 targetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetPos,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                motionSpace = DPTweenMotionSpace.LOCAL,
                transformType = DPTweenMotionTransformType.GENERAL,
                motionType = DPTweenMotionType.MOVE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareGlobalMoveMotion(Transform transform, Vector3 targetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetPos,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                motionSpace = DPTweenMotionSpace.GLOBAL,
                transformType = DPTweenMotionTransformType.GENERAL,
                motionType = DPTweenMotionType.MOVE
            };
            manager.RunMotion(motionParams);
        }
        #endregion

        #region MOVE
        /// <summary>
        /// Creates a new Tween that will move the RectTransform to the global target position
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMove(this RectTransform transform, Vector3 globalTargetPos, UnityAction onMotionFinished = null)
        {
            PrepareGlobalMoveMotion(transform, globalTargetPos, DPTweenTransform.DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the RectTransform to the global target position
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMove(this RectTransform transform, Vector3 globalTargetPos, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareGlobalMoveMotion(transform, globalTargetPos, DPTweenTransform.DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the RectTransform to the global target position
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMove(this RectTransform transform, Vector3 globalTargetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareGlobalMoveMotion(transform, globalTargetPos, duration, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the RectTransform to the local target position
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMoveLocal(this RectTransform transform, Vector2 localTargetPos, UnityAction onMotionFinished = null)
        {
            PrepareLocalRectMoveMotion(transform, localTargetPos, DPTweenTransform.DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the RectTransform to the local target position
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMoveLocal(this RectTransform transform, Vector2 localTargetPos, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareLocalRectMoveMotion(transform, localTargetPos, DPTweenTransform.DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will move the RectTransform to the local target position
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPMoveLocal(this RectTransform transform, Vector2 localTargetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareLocalRectMoveMotion(transform, localTargetPos, duration, easeType, onMotionFinished);
        }
        #endregion

        #region SCALE
        /// <summary>
        /// Creates a new Tween that will scale the RectTransform to the target scale.
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPScale(this RectTransform transform, Vector2 targetScale, UnityAction onMotionFinished = null)
        {
            PrepareRectScaleMotion(transform, targetScale, DPTweenTransform.DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will scale the RectTransform to the target scale.
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPScale(this RectTransform transform, Vector2 targetScale, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareRectScaleMotion(transform, targetScale, DPTweenTransform.DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will scale the RectTransform to the target scale.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPScale(this RectTransform transform, Vector2 targetScale, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareRectScaleMotion(transform, targetScale, duration, easeType, onMotionFinished);
        }
        #endregion

        #region ROTATE
        /// <summary>
        /// Creates a new Tween that will rotate the RectTransform to the target rotation.
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPRotate(this RectTransform transform, Vector3 targetRot, UnityAction onMotionFinished = null)
        {
            PrepareRectRotateMotion(transform, targetRot, DPTweenTransform.DEFAULT_DURATION, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will rotate the RectTransform to the target rotation.
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPRotate(this RectTransform transform, Vector3 targetRot, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareRectRotateMotion(transform, targetRot, DPTweenTransform.DEFAULT_DURATION, easeType, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will rotate the RectTransform to the target rotation.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPRotate(this RectTransform transform, Vector3 targetRot, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished = null)
        {
            PrepareRectRotateMotion(transform, targetRot, duration, easeType, onMotionFinished);
        }
        #endregion

        #region SHAKE
        /// <summary>
        /// Creates a new Tween that will shake the RectTransform.
        /// Default values are: Duration = 1f; EaseType = Linear.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPShake(this RectTransform transform, RectTransform.Axis axis, float magnitude = 10f, UnityAction onMotionFinished = null)
        {
            PrepareRectShakeMotion(transform, axis, DPTweenTransform.DEFAULT_DURATION, magnitude, DPTweenEaseType.LinearNone, onMotionFinished);
        }

        /// <summary>
        /// Creates a new Tween that will shake the RectTransform.
        /// Default values are: Duration = 1f.
        /// If the Transform has no DPTweenObjManager component, then one will be instantiated and attached to the same game object.
        /// </summary>
        public static void DPShake(this RectTransform transform, RectTransform.Axis axis, float duration, DPTweenEaseType easeType, float magnitude = 10f, UnityAction onMotionFinished = null)
        {
            PrepareRectShakeMotion(transform, axis, duration, magnitude, easeType, onMotionFinished);
        }
        #endregion

        #region Shake, Rotate, Scale, MoveLocal, MoveGlobal
        private static void PrepareRectShakeMotion(RectTransform transform, RectTransform.Axis axis, float duration, float magnitude, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                duration = duration,
                magnitude = magnitude,
                axis = axis,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                motionSpace = DPTweenMotionSpace.LOCAL,
                transformType = DPTweenMotionTransformType.RECT,
                motionType = DPTweenMotionType.SHAKE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareRectRotateMotion(RectTransform transform, Vector3 targetRot, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetRot,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                transformType = DPTweenMotionTransformType.RECT,
                motionType = DPTweenMotionType.ROTATE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareRectScaleMotion(RectTransform transform, Vector2 targetScale, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetScale,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                transformType = DPTweenMotionTransformType.RECT,
                motionType = DPTweenMotionType.SCALE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareLocalRectMoveMotion(RectTransform transform, Vector2 targetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetPos,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                motionSpace = DPTweenMotionSpace.LOCAL,
                transformType = DPTweenMotionTransformType.RECT,
                motionType = DPTweenMotionType.MOVE
            };
            manager.RunMotion(motionParams);
        }

        private static void PrepareGlobalRectMoveMotion(RectTransform transform, Vector2 targetPos, float duration, DPTweenEaseType easeType, UnityAction onMotionFinished)
        {
            DPTweenObjManager manager = transform.GetComponent<DPTweenObjManager>();
            if (manager == null) manager = transform.gameObject.AddComponent<DPTweenObjManager>();

            var motionParams = new DPTweenMotionParams
            {
                targetVector = targetPos,
                duration = duration,
                easeType = easeType,
                onMotionFinished = onMotionFinished,
                motionSpace = DPTweenMotionSpace.GLOBAL,
                transformType = DPTweenMotionTransformType.RECT,
                motionType = DPTweenMotionType.MOVE
            };
            manager.RunMotion(motionParams);
        }
        #endregion 
    }
}
