namespace DRATEREX.Base.Tween
{
    using UnityEngine;
    using UnityEngine.Events;

    public enum DPTweenMotionType { MOVE, SCALE, ROTATE, SHAKE }

    /// <summary>GENERAL works on the Transform, RECT on the RectTransform (a local move sets its anchoredPosition).</summary>
    public enum DPTweenMotionTransformType { GENERAL, RECT }

    public enum DPTweenMotionSpace { LOCAL, GLOBAL }

    /// <summary>
    /// One motion queued on a DPTweenObjManager.
    /// </summary>
    public class DPTweenMotionParams
    {
        public Vector3 targetVector;
        public float duration;
        public DPTweenEaseType easeType;
        public float magnitude;
        public RectTransform.Axis axis;
        public UnityAction onMotionFinished;
        public DPTweenMotionSpace motionSpace;
        public DPTweenMotionTransformType transformType;
        public DPTweenMotionType motionType;
    }
}
