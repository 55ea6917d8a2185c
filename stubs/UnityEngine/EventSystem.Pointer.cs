// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system delivers pointer input. Each frame
// the current EventSystem's StandaloneInputModule turns this frame's touches (or, with none, the mouse and its
// left button) into pointer events on the topmost UI graphic under the pointer (screen-space canvases with an
// enabled GraphicRaycaster): enter and exit, down, up and click (a click when released over the object that
// took the press), begin drag, drag and end drag, each sent up the hierarchy to the first object that handles
// it, as the engine does. A Toggle switches on a click, as the engine's does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public partial class PointerEventData
    {
        public bool eligibleForClick { get; set; }
    }

    public partial class EventSystem
    {
        [System.NonSerialized] private readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();

        protected virtual void Update()
        {
            var module = currentInputModule;
            if (current != this || !(module is StandaloneInputModule) || !module.isActiveAndEnabled) return;
            if (Input.touchCount > 0)
                foreach (var t in Input.touches)
                    Process(t.fingerId, t.position, t.phase == TouchPhase.Began, t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled, true);
            else Process(-1, Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButtonUp(0), false);
        }

        private void Process(int id, Vector2 position, bool pressed, bool released, bool touch)
        {
            if (!pointers.TryGetValue(id, out var data)) pointers[id] = data = new PointerEventData(this) { pointerId = id, position = position };
            data.delta = position - data.position;
            data.position = position;
            var over = RaycastGraphics(position).FirstOrDefault();
            if (touch && released) over = null;
            EnterAndExit(data, over);
            if (pressed)
            {
                data.pressPosition = position; data.eligibleForClick = true; data.dragging = false; data.clickTime = Time.unscaledTime;
                data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data)) ?? GetEventHandler<IPointerClickHandler>(over);
                data.pointerDrag = GetEventHandler<IDragHandler>(over);
            }
            else if (released)
            {
                var under = RaycastGraphics(position).FirstOrDefault();
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                if (data.pointerPress != null && data.eligibleForClick && data.pointerPress == GetEventHandler<IPointerClickHandler>(under))
                { data.clickCount++; Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data)); }
                if (data.dragging) Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
                data.pointerPress = null; data.pointerDrag = null; data.dragging = false; data.eligibleForClick = false;
                if (touch) pointers.Remove(id);
            }
            else if (data.pointerDrag != null && (touch || Input.GetMouseButton(0)))
            {
                if (!data.dragging && (position - data.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
                { Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data)); data.dragging = true; }
                if (!data.dragging) return;
                if (data.pointerPress != data.pointerDrag)
                { Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data)); data.eligibleForClick = false; data.pointerPress = null; }
                Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            }
        }

        /// <summary>Exit for the objects the pointer left, enter for those it came over (up to their common parent).</summary>
        private static void EnterAndExit(PointerEventData data, GameObject over)
        {
            if (data.pointerEnter == over) return;
            var left = Chain(data.pointerEnter);
            var entered = Chain(over);
            foreach (var go in left.Except(entered)) Execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
            data.pointerEnter = over;
            foreach (var go in entered.Except(left)) Execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        }

        private static List<GameObject> Chain(GameObject go)
        {
            var chain = new List<GameObject>();
            for (var t = go != null ? go.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
            return chain;
        }

        private static IEnumerable<T> Handlers<T>(GameObject go) where T : class =>
            go == null ? Enumerable.Empty<T>() : go.GetComponents<Component>().OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled);

        private static bool Execute<T>(GameObject go, System.Action<T> send) where T : class
        {
            var handlers = Handlers<T>(go).ToList();
            foreach (var h in handlers) send(h);
            return handlers.Count > 0;
        }

        private static GameObject GetEventHandler<T>(GameObject go) where T : class =>
            Chain(go).FirstOrDefault(g => Handlers<T>(g).Any());

        private static GameObject ExecuteHierarchy<T>(GameObject go, System.Action<T> send) where T : class =>
            Chain(go).FirstOrDefault(g => Execute(g, send));

        /// <summary>The UI graphics under a screen point, topmost first: active graphics that take raycasts (and no
        /// CanvasGroup above blocks them) under an enabled screen-space canvas with an enabled GraphicRaycaster, by
        /// their RectTransform's rect on the screen; overlay canvases over camera canvases, then by camera depth,
        /// sorting order, the later canvas, and the later drawn in the hierarchy.</summary>
        internal static List<GameObject> RaycastGraphics(Vector2 p)
        {
            var hits = new List<(List<float> key, GameObject go)>();
            foreach (var g in FindObjectsOfType<Graphic>())
            {
                var canvas = g.canvas;
                if (!g.raycastTarget || g.rectTransform == null || canvas == null || !canvas.enabled || canvas.renderMode == RenderMode.WorldSpace) continue;
                var raycaster = canvas.GetComponent<GraphicRaycaster>();
                if (raycaster == null || !raycaster.enabled || !BlocksRaycasts(g.transform)) continue;
                var corners = new Vector3[4];
                g.rectTransform.GetWorldCorners(corners);
                var rootCanvas = g.GetComponentsInParent<Canvas>().Last();
                var cam = canvas.renderMode == RenderMode.ScreenSpaceCamera ? canvas.worldCamera : null;
                var root = rootCanvas.transform.position;
                Vector2 ToScreen(Vector3 c) => cam != null ? (Vector2)cam.WorldToScreenPoint(c) : new Vector2(c.x - root.x + Screen.width / 2f, c.y - root.y + Screen.height / 2f);
                Vector2 a = ToScreen(corners[0]), b = ToScreen(corners[2]);
                if (p.x < Mathf.Min(a.x, b.x) || p.x > Mathf.Max(a.x, b.x) || p.y < Mathf.Min(a.y, b.y) || p.y > Mathf.Max(a.y, b.y)) continue;
                var sorting = canvas.overrideSorting ? canvas : rootCanvas;
                var key = new List<float> { cam == null ? 1 : 0, cam != null ? cam.depth : 0, sorting.sortingOrder, rootCanvas.GetInstanceID() };
                key.AddRange(Chain(g.gameObject).TakeWhile(go => go != rootCanvas.gameObject).Select(go => (float)go.transform.GetSiblingIndex()).Reverse());
                hits.Add((key, g.gameObject));
            }
            hits.Sort((x, y) => Compare(y.key, x.key));
            return hits.Select(h => h.go).ToList();
        }

        private static int Compare(List<float> x, List<float> y)
        {
            for (int i = 0; i < Mathf.Min(x.Count, y.Count); i++) if (x[i] != y[i]) return x[i].CompareTo(y[i]);
            return x.Count.CompareTo(y.Count);
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) return true;
                }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Toggle : UnityEngine.EventSystems.IPointerClickHandler
    {
        public virtual void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) { if (IsActive() && interactable) isOn = !isOn; }
    }
}
