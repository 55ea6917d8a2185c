// Stand-in for the Unity engine (UnityEngine.UI and the canvas types): UI components keep their values; a
// cross-fade really runs over time; a Button invokes onClick on the click the event system sends it (EventSystem.Pointer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        /// <summary>
        /// Unity rebuilds layout and canvases here, but this stub's body is empty.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public partial class CanvasGroup : Component
    {
        /// <summary>
        /// Unlike Unity, these values are only stored: alpha does not fade children, and
        /// interactable and blocksRaycasts block nothing.
        /// </summary>
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public partial class CanvasRenderer : Component
    {
        private float alpha = 1f;
        private Color color = Color.white;
        public void SetAlpha(float a) => alpha = a;
        public float GetAlpha() => alpha;
        public void SetColor(Color c) => color = c;
        public Color GetColor() => color;
        public bool cull { get; set; }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : UIBehaviour
    {
        private Color colorField = Color.white;
        public virtual Color color { get => colorField; set => colorField = value; }
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public Material materialForRendering => material;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        [NonSerialized] private bool fadeSubscribed;
        [NonSerialized] private float fadeFrom, fadeTo, fadeDuration, fadeElapsed = -1f;
        public CanvasRenderer canvasRenderer
        {
            get { var cr = GetComponent<CanvasRenderer>(); return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>(); }
        }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasRenderer.GetAlpha(); fadeTo = alpha; fadeDuration = duration; fadeElapsed = 0f;
            if (duration <= 0f) { canvasRenderer.SetAlpha(alpha); fadeElapsed = -1f; return; }
            if (!fadeSubscribed) { fadeSubscribed = true; EngineHost.FrameTick += FadeTick; }
        }
        /// <summary>
        /// This stub sets the colour at once, ignoring duration, ignoreTimeScale and useAlpha,
        /// whereas Unity tweens it over the duration.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => canvasRenderer.SetColor(targetColor);
        private void FadeTick(float dt)
        {
            if (destroyed) { EngineHost.FrameTick -= FadeTick; return; }
            if (fadeElapsed < 0f) return;
            fadeElapsed += dt;
            canvasRenderer.SetAlpha(Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeDuration));
            if (fadeElapsed >= fadeDuration) fadeElapsed = -1f;
        }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        /// <summary>
        /// Unlike Unity, these bodies are empty, so SetNativeSize does not resize an Image to its
        /// sprite.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => overrideSpriteField ?? sprite; set => overrideSpriteField = value; }
        private Sprite overrideSpriteField;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public Texture mainTexture => sprite?.texture;
    }

    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public partial class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;
        /// <summary>
        /// This stub estimates sizes from the font size instead of measuring glyphs as Unity does.
        /// For "Hello" at size 14, the width is 5 × 14 × 0.5 = 35 and the height is 14 × 1.2 =
        /// 16.8, for any number of lines.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * 1.2f;
    }

    public partial class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        /// <summary>
        /// Unity makes this the event system's selected object, but this stub's Select does
        /// nothing.
        /// </summary>
        public virtual void Select() { }
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        private ButtonClickedEvent onClickField = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => onClickField; set => onClickField = value; }
        /// <summary>
        /// Unlike Unity, which ignores any click but a left click, this stub invokes onClick for
        /// any button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) onClickField.Invoke(); }
    }

    public partial class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        private bool isOnField;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => isOnField; set { if (isOnField == value) return; isOnField = value; onValueChanged.Invoke(value); } }
    }

    public partial class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        private float valueField;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Unlike Unity, changing minValue or maxValue here does not clamp the current value again.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public float value { get => valueField; set { var v = Mathf.Clamp(value, minValue, maxValue); if (valueField == v) return; valueField = v; onValueChanged.Invoke(v); } }
        public float normalizedValue { get => Mathf.InverseLerp(minValue, maxValue, valueField); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
    }

    public partial class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public partial class GraphicRaycaster : UIBehaviour { }
    public partial class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public partial class RectMask2D : UIBehaviour { }
}

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public partial class Font : Object { }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public partial class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem?.currentInputModule; }
        public BaseInputModule currentInputModule { get; }
        /// <summary>
        /// Unity's setter changes the event system's selection, but this stub only stores the
        /// object.
        /// </summary>
        public GameObject selectedObject { get; set; }
        public bool used { get; private set; }
        public void Use() => used = true;
    }

    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }
        public Camera pressEventCamera { get; set; }
        public Camera enterEventCamera { get; set; }
    }

    public abstract partial class BaseInputModule : UIBehaviour { }
    public partial class StandaloneInputModule : BaseInputModule { }

    public partial class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        public static EventSystem current { get; set; }
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        public bool alreadySelecting => false;
        /// <summary>
        /// This stub only stores the object and sends no deselect or select events, unlike Unity;
        /// alreadySelecting is always false, even during the call.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
        /// <summary>Whether the pointer (a touch's finger id, or -1 for the mouse) is over a UI graphic that takes
        /// raycasts (RaycastGraphics).</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            Vector2 p;
            if (pointerId < 0) p = Input.mousePosition;
            else if (Input.touches.Any(t => t.fingerId == pointerId)) p = Input.touches.First(t => t.fingerId == pointerId).position;
            else return false;
            return RaycastGraphics(p).Count > 0;
        }

        protected virtual void OnEnable() { systems.Add(this); if (current == null) current = this; }
        protected virtual void OnDisable() { systems.Remove(this); if (current == this) current = systems.Count > 0 ? systems[0] : null; }
    }
}
