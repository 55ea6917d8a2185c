using UnityEngine;

namespace ZenvoRix
{
    public class DPRaycastHit
    {
        public DPTouch touch;       // Contains details about touch event, like touch id and touch phase

        public Vector3 worldPosition;   // World position in the intersection between ray and collider
        public Camera camera;           // Camera used for the casting
    }
}
