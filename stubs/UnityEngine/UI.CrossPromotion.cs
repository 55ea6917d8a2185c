// Stand-in for the Unity engine's UI layout and scrolling components (UnityEngine.UI): they keep their
// values; nothing is laid out or scrolled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class VerticalLayoutGroup : UIBehaviour { }

    public partial class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
    }
}
