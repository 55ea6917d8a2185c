/*
 * Slides the shop button between two targets with tweens. Enter moves it to the entrance and
 * enables it only when the move ends. Exit disables it at once, moves it to the exit and then
 * calls the callback. Each stops running tweens first, and _entered makes repeated calls do
 * nothing, so Exit on a button that is already out never calls its callback.
 */
using DRATEREX.Base.Tween;
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class OpenShopButton : UnityButton
    {
        [SerializeField]
        private RectTransform _entranceTarget;

        [SerializeField]
        private RectTransform _exitTarget;

        private RectTransform _myRectTransform;

        private bool _entered;

        public override void Initialize()
        {
            base.Initialize();
            _myRectTransform = GetComponent<RectTransform>();
        }

        public void Enter()
        {
            if (_entered) return;
            DPTweenTransform.StopAll(_myRectTransform);
            DPTweenTransform.DPMove(_myRectTransform, _entranceTarget.position, 1, DPTweenEaseType.CubicOut, Enable);
            _entered = true;
        }

        public void Exit(System.Action callback)
        {
            if (_entered)
            {
                DPTweenTransform.StopAll(_myRectTransform);
                DPTweenTransform.DPMove(_myRectTransform, _exitTarget.position, 1, DPTweenEaseType.CubicOut, callback.Invoke);
                Disable();
                _entered = false;
            }
        }
    }
}
