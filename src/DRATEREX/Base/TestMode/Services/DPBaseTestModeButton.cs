/*
 * Makes a UI button draggable along the horizontal axis. Starting a drag tweens it to 1.3 times
 * its size and half opacity. Each drag step shifts its anchored x by the pointer's x delta. Ending
 * the drag tweens the scale back to one and restores full opacity.
 */
namespace DRATEREX.Base.TestMode.Services
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using Tween;

    /// <summary>
    /// The TestModeButton can be dragged horizontally.
    /// While dragged it is scaled up and shown half transparent.
    /// </summary>
    public class DPBaseTestModeButton : Button, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public void OnBeginDrag(PointerEventData eventData)
        {
            transform.DPScale(Vector2.one * 1.3f, 0.5f, DPTweenEaseType.BackInOut);
            UpdateColor(isDragged: true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Vertical pointer movement is discarded, so the button stays on its current row.
            GetComponent<RectTransform>().anchoredPosition += new Vector2(eventData.delta.x, 0);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            transform.DPScale(Vector2.one, 0.5f, DPTweenEaseType.BackInOut);
            UpdateColor(isDragged: false);
        }

        private void UpdateColor(bool isDragged)
        {
            Color current = targetGraphic.color;
            // Only alpha changes, so any tint already on the graphic is kept.
            var final = new Color(current.r, targetGraphic.color.g, targetGraphic.color.b, isDragged ? 0.5f : 1);
            targetGraphic.color = final;
        }
    }
}
