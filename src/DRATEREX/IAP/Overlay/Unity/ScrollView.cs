/*
 * Scrolls a container inside a viewport by dragging along one axis. Begin and end drag events hand
 * the touch to a Scroller. Each frame, Update polls the pointer, gets an offset in screen pixels
 * and moves the container by it in canvas units. Initialize must run before Update does anything,
 * since it builds the Scroller from the screen-space bounds of viewport and container and sets the
 * pixel-to-canvas factors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class ScrollView : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [SerializeField]
        private bool _isVertical;

        [SerializeField]
        private CanvasScaler _canvasScaler;

        [SerializeField]
        private RectTransform _viewport;

        [SerializeField]
        private RectTransform _container;

        [SerializeField]
        private Camera _camera;

        private Vector2 _screenRatio;

        private float _widthScalingFactor;

        private float _heightScalingFactor;

        private bool _dragging;

        private int _touchId;

        private Scroller _scroller;

        private Vector2? _initialPosition = null;

        public void Initialize(bool resetPosition)
        {
            ConsiderCanvasScaler();
            // The start position is captured only once, and only while the object is active, so
            // later calls with resetPosition can return the container to it.
            if (_initialPosition == null && gameObject.activeInHierarchy)
                _initialPosition = _container.anchoredPosition;
            if (resetPosition)
                _container.anchoredPosition = (Vector2)_initialPosition;
            _scroller = new Scroller(ConvertRectToBound(_viewport, _camera), ConvertRectToBound(_container, _camera),
                2000f, 300f);
            ConsiderCanvasScaler();
        }

        public void OnBeginDrag(PointerEventData eventData) {
            // Only one pointer is tracked; a drag that starts while another is active is ignored.
            if (_dragging) return;
            _dragging = true;
            _touchId = eventData.pointerId;
            var screenPosition = GetScreenPosition();

            _scroller.DoTouch(!_isVertical ? new Vector2(screenPosition.x, 0) : new Vector2(0, screenPosition.y));
        }

        public void Update()
        {
            if (_scroller == null)
                return;
            var screenPosition = Vector2.zero;
            // When not dragging, a zero position is passed and the Scroller's offset is still
            // applied every frame.
            if (_dragging) screenPosition = GetScreenPosition();
            Vector2 offset;
            if (_isVertical) offset = _scroller.DoUpdate(new Vector2(0, screenPosition.y), Time.smoothDeltaTime);
            else offset = _scroller.DoUpdate(new Vector2(screenPosition.x, 0), Time.smoothDeltaTime);
            // For example, with a 1080x1920 reference matched on height and a 1080x2400 screen,
            // _screenRatio is (1, 0.8) and ratio is 0.45 / 0.5625 = 0.8, so both axes scale pixels
            // by 0.8.
            _container.anchoredPosition += new Vector2(offset.x * _screenRatio.x * _widthScalingFactor,
                offset.y * _screenRatio.y * _heightScalingFactor);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.pointerId != _touchId) return;
            _dragging = false;
            _scroller.DoUntouch();
        }

        public void Deactivate()
        {
            ForceEndDrag();
        }

        private void ForceEndDrag()
        {
            _dragging = false;
            // Works before Initialize: the flag is cleared and a null Scroller is skipped.
            if (_scroller == null) return;
            _scroller.DoUntouch();
        }

        /// <summary>
        /// Empty, but the EventSystem only sends begin and end drag events to an object that also
        /// handles drag; the position is read in Update instead.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
        }

        private Vector2 GetScreenPosition()
        {
            if (!Application.isEditor)
                return Input.GetTouch(_touchId).position;
            return Input.mousePosition;
        }

        private void ConsiderCanvasScaler()
        {
            _screenRatio = new Vector2(_canvasScaler.referenceResolution.x / Screen.width,
                _canvasScaler.referenceResolution.y / Screen.height);
            var referenceRatio = _canvasScaler.referenceResolution.x / _canvasScaler.referenceResolution.y;
            var screenRatio = (float)Screen.width / Screen.height;
            var ratio = screenRatio / referenceRatio;

            // Only a match of 0 or 1 is handled; any other value logs an error and leaves the
            // factors as they were.
            if (Mathf.Approximately(_canvasScaler.matchWidthOrHeight, 1.0f))
            {
                _widthScalingFactor = ratio;
                _heightScalingFactor = 1;
            }
            else if (Mathf.Approximately(_canvasScaler.matchWidthOrHeight, 0.0f))
            {
                _widthScalingFactor = 1;
                _heightScalingFactor = 1 / ratio;
            }
            else
                Debug.LogError(
                    "ScrollView only support canvas scaler with Scale With Screen Size option and matchWidthOrHeight set to 0 or 1.");
        }

        private static Bounds ConvertRectToBound(RectTransform rectTransform, Camera camera)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);

            for (var i = 0; i < corners.Length; i++)
            {
                corners[i] = ConvertToScreenPosition(corners[i], camera);
            }


            // GetWorldCorners yields bottom-left, top-left, top-right and bottom-right. So corners
            // 0 and 2 are diagonal, while 0–3 and 0–1 give the width and height in screen pixels.
            var boundCenter = (corners[0] + corners[2]) / 2f;
            var boundSize = new Vector3((corners[3] - corners[0]).magnitude, (corners[1] - corners[0]).magnitude, 0f);

            return new Bounds(boundCenter, boundSize);
        }

        private static Vector3 ConvertToScreenPosition(Vector3 worldPosition, Camera camera)
        {
            return camera.WorldToScreenPoint(worldPosition);
        }
    }
}
