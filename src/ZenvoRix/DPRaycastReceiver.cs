using UnityEngine;

namespace ZenvoRix
{
    public class DPRaycastReceiver : MonoBehaviour
    {
        public delegate void TouchHandler (DPRaycastHit touch);

        public event TouchHandler OnTouch;          // Called when the pointer was placed on the collider
        public event TouchHandler OnRelease;        // Called when the pointer was released, the pointer may be outside the collider
        public event TouchHandler OnTouchAndRelease;// Called when the pointer was placed and released while inside the collider. Non-drag
        public event TouchHandler OnTouching;       // Called continously every frame that the pointer is inside the collider



        public System.Action<DPTouch> OnReleaseAnywhere;

        private void Awake()
        {
            DPRaycaster.Initialize();
        }
        public void OnReceiverTouch (DPRaycastHit touch)
        {
            if (OnTouch != null)
            {
                OnTouch(touch);
            }
        }

        public void OnReceiverRelease (DPRaycastHit touch)
        {
            if (OnRelease != null)
            {
                OnRelease(touch);
            }
        }

        public void OnReceiverTouchAndRelease (DPRaycastHit touch)
        {
            if (OnTouchAndRelease != null)
            {
                OnTouchAndRelease(touch);
            }
        }

        public void OnReceiverTouching (DPRaycastHit touch)
        {
            if (OnTouching != null)
            {
                OnTouching(touch);
            }
        }
    }
}
