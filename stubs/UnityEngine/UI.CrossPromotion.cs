// Stand-in for the Unity engine's UI layout and scrolling components (UnityEngine.UI): the horizontal layout
// group lines up its active children in a row each frame, as the engine's layout pass does; the others keep
// their values, and nothing is scrolled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class VerticalLayoutGroup : UIBehaviour { }

    /// <summary>Places its active children side by side from its left edge, each by its width, spacing apart.</summary>
    public partial class HorizontalLayoutGroup : UIBehaviour
    {
        public float spacing { get; set; }

        protected virtual void LateUpdate()
        {
            var x = ((RectTransform)transform).rect.xMin;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform item)) continue;
                item.localPosition = new Vector3(x + item.rect.width * item.pivot.x, 0, item.localPosition.z);
                x += item.rect.width + spacing;
            }
        }
    }

    public partial class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
