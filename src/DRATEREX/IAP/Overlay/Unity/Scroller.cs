/*
 * The scroll view's logic, in screen pixels: while touched, each update returns how far the touch
 * moved since the last one; once released, the container glides on at its last speed, slowed by
 * the deceleration, and is held inside the viewport, overscrolling at most the given pixels.
 */
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class Scroller
    {
        private readonly Bounds _viewport;
        private Bounds _container;
        private readonly float _deceleration;
        private readonly float _maxOverscroll;

        private bool _touched;
        private Vector2 _lastPosition;
        private Vector2 _velocity;

        public Scroller(Bounds viewport, Bounds container, float deceleration, float maxOverscroll)
        {
            _viewport = viewport;
            _container = container;
            _deceleration = deceleration;
            _maxOverscroll = maxOverscroll;
        }

        public void DoTouch(Vector2 screenPosition)
        {
            _touched = true;
            _lastPosition = screenPosition;
            _velocity = Vector2.zero;
        }

        public void DoUntouch()
        {
            _touched = false;
        }

        public Vector2 DoUpdate(Vector2 screenPosition, float deltaTime)
        {
            Vector2 offset;
            if (_touched)
            {
                offset = screenPosition - _lastPosition;
                _lastPosition = screenPosition;
                if (deltaTime > 0f) _velocity = offset / deltaTime;
            }
            else
            {
                var speed = Mathf.Max(0f, _velocity.magnitude - _deceleration * deltaTime);
                _velocity = _velocity.normalized * speed;
                offset = _velocity * deltaTime;
            }

            offset = new Vector2(Clamp(offset.x, 0), Clamp(offset.y, 1));
            _container.center += (Vector3)offset;
            return offset;
        }

        /// <summary>
        /// Keeps the container's low edge between the viewport's low edge less the part that does not
        /// fit, and the viewport's low edge; a touch may pull it out by the overscroll, a glide stops at it.
        /// </summary>
        private float Clamp(float move, int axis)
        {
            var slack = _touched ? _maxOverscroll : 0f;
            var room = Mathf.Max(0f, _container.size[axis] - _viewport.size[axis]);
            var low = _viewport.min[axis] - room - slack - _container.min[axis];
            var high = _viewport.min[axis] + slack - _container.min[axis];
            var clamped = Mathf.Clamp(move, low, high);
            if (clamped != move && !_touched) _velocity = Vector2.zero;
            return clamped;
        }
    }
}
