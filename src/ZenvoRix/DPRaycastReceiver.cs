using UnityEngine;

namespace ZenvoRix
{
    public class DPRaycastReceiver : MonoBehaviour
    {
        public delegate void TouchHandler (DPRaycastHit hit);

        public event TouchHandler OnTouch;          // Called when the pointer was placed on the collider
        public event TouchHandler OnRelease;        // Called when the pointer was released, the pointer may be outside the collider
        public event TouchHandler OnTouchAndRelease;// Called when the pointer was placed and released while inside the collider. Non-drag
        public event TouchHandler OnTouching;       // Called continously every frame that the pointer is inside the collider



        public System.Action<DPTouch> OnReleaseAnywhere;

        private void Awake()
        {
            DPRaycaster.Initialize();
        }
        public void OnReceiverTouch (DPRaycastHit hit)
        {
            if (OnTouch != null)
            {
                OnTouch(hit);
            }
        }

        public void OnReceiverRelease (DPRaycastHit hit)
        {
            if (OnRelease != null)
            {
                OnRelease(hit);
            }
        }

        public void OnReceiverTouchAndRelease (DPRaycastHit hit)
        {
            if (OnTouchAndRelease != null)
            {
                OnTouchAndRelease(hit);
            }
        }

        public void OnReceiverTouching (DPRaycastHit hit)
        {
            if (OnTouching != null)
            {
                OnTouching(hit);
            }
        }
    }
}
