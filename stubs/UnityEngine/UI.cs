// Stand-in of the Unity engine: UnityEvents, Canvas, CanvasGroup, UI graphics and controls (state and events, no drawing), EventSystem.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        public int GetPersistentEventCount() => 0;
        protected void Add(Delegate d) { if (d != null) calls.Add(d); }
        protected void Remove(Delegate d) { int i = calls.LastIndexOf(d); if (i >= 0) calls.RemoveAt(i); }
        protected Delegate[] Calls => calls.ToArray();
    }
    [Serializable] public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction a) => Add(a);
        public void RemoveListener(UnityAction a) => Remove(a);
        public void Invoke() { foreach (UnityAction c in Calls) c(); }
    }
    [Serializable] public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> a) => Add(a);
        public void RemoveListener(UnityAction<T0> a) => Remove(a);
        public void Invoke(T0 a) { foreach (UnityAction<T0> c in Calls) c(a); }
    }
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1> a) => Remove(a);
        public void Invoke(T0 a, T1 b) { foreach (UnityAction<T0, T1> c in Calls) c(a, b); }
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode; public Camera worldCamera; public float planeDistance = 100f, scaleFactor = 1f, referencePixelsPerUnit = 100f;
        public int sortingOrder, sortingLayerID, targetDisplay; public string sortingLayerName = "Default"; public bool overrideSorting, pixelPerfect;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;
        public Canvas rootCanvas { get { var c = this; for (var t = transform.parent; t != null; t = t.parent) { var p = t.GetComponent<Canvas>(); if (p != null) c = p; } return c; } }
        public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f; public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
    public class CanvasRenderer : Component { public void SetAlpha(float a) { } public float GetAlpha() => 1f; public bool cull; }
    public static class RectTransformUtility
    {
        public static Rect PixelAdjustRect(RectTransform rt, Canvas canvas) => rt.rect;
        public static bool RectangleContainsScreenPoint(RectTransform rt, Vector2 p, Camera cam = null)
        {
            var c = new Vector3[4]; rt.GetWorldCorners(c);
            if (cam != null) for (int i = 0; i < 4; i++) c[i] = cam.WorldToScreenPoint(c[i]);
            return p.x >= Mathf.Min(c[0].x, c[2].x) && p.x <= Mathf.Max(c[0].x, c[2].x) && p.y >= Mathf.Min(c[0].y, c[2].y) && p.y <= Mathf.Max(c[0].y, c[2].y);
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rt, Vector2 p, Camera cam, out Vector2 local)
        {
            local = cam != null ? (Vector2)rt.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(p.x, p.y, Vector3.Distance(cam.transform.position, rt.position)))) : (Vector2)rt.InverseTransformPoint(p);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 p) => cam != null ? (Vector2)cam.WorldToScreenPoint(p) : (Vector2)p;
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
        public bool IsDestroyed() => this == null;
        protected virtual void OnRectTransformDimensionsChange() { }
    }
    public class BaseEventData { public GameObject selectedObject; }
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public Vector2 position, delta, pressPosition; public InputButton button; public int clickCount, pointerId;
        public GameObject pointerEnter, pointerPress; public bool dragging;
        public PointerEventData(EventSystem es) { }
    }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData e); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData e); }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject; public bool sendNavigationEvents = true; public int pixelDragThreshold = 10;
        public void SetSelectedGameObject(GameObject go) => currentSelectedGameObject = go;
        public void SetSelectedGameObject(GameObject go, BaseEventData d) => currentSelectedGameObject = go;
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int id) => false;
        protected virtual void OnEnable() { if (current == null) current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }
    }
    public class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white; public bool raycastTarget = true; public Material material;
        public RectTransform rectTransform => transform as RectTransform ?? (RectTransform)gameObject.AddComponent<RectTransform>();
        public Canvas canvas => GetComponentInParent<Canvas>();
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetLayoutDirty() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) => color = useAlpha ? target : new Color(target.r, target.g, target.b, color.a);
        public virtual void Rebuild(int update) { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }
    public class Text : MaskableGraphic
    {
        public string m_Text = "";
        public Font font; public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40; public FontStyle fontStyle; public float lineSpacing = 1f;
        public TextAnchor alignment; public bool supportRichText = true, resizeTextForBestFit, alignByGeometry;
        public HorizontalWrapMode horizontalOverflow; public VerticalWrapMode verticalOverflow;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public float preferredWidth => (m_Text ?? "").Split('\n').Max(l => l.Length) * fontSize * 0.5f;
        public float preferredHeight => (m_Text ?? "").Split('\n').Length * fontSize * lineSpacing * 1.15f;
        public int cachedTextGenerator => 0;
    }
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite, overrideSprite; public Type type; public FillMethod fillMethod; public float fillAmount = 1f; public bool preserveAspect, fillCenter = true, fillClockwise = true;
        public int fillOrigin;
        public void SetNativeSize() { }
    }
    public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }

    public enum Transition { None, ColorTint, SpriteSwap, Animation }
    [Serializable] public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor; public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f };
    }
    [Serializable] public struct Navigation { public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 } public Mode mode; public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic }; }
    public class Selectable : UIBehaviour
    {
        bool isInteractable = true;
        public Graphic targetGraphic; public Transition transition = Transition.ColorTint; public ColorBlock colors = ColorBlock.defaultColorBlock; public Navigation navigation = Navigation.defaultNavigation;
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public bool interactable { get => isInteractable; set => isInteractable = value; }
        // Unity: interactable and every CanvasGroup up the chain allows interaction (up to one that ignores its parents).
        public virtual bool IsInteractable()
        {
            if (!isInteractable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
        public static List<Selectable> allSelectables => Object.FindObjectsOfType<Selectable>().ToList();
    }
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData e) { if (IsActive() && IsInteractable()) onClick.Invoke(); }
        public virtual void OnSubmit(BaseEventData e) => OnPointerClick(null);
    }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public enum ToggleTransition { None, Fade }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic; public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public bool m_IsOn;
        ToggleGroup grp;
        public ToggleGroup group { get => grp; set { grp?.Unregister(this); grp = value; grp?.Register(this); if (grp != null && m_IsOn && isActiveAndEnabled) grp.NotifyToggleOn(this); } }
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        void Set(bool value, bool send)
        {
            if (m_IsOn == value) return;
            if (grp != null && isActiveAndEnabled && m_IsOn && !value && !grp.allowSwitchOff && !grp.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (grp != null && value && isActiveAndEnabled) grp.NotifyToggleOn(this);
            if (graphic != null) graphic.CrossFadeAlpha(value ? 1f : 0f, 0f, true);
            if (send) onValueChanged.Invoke(m_IsOn);
        }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        public virtual void OnPointerClick(PointerEventData e) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();
        internal void Register(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        internal void Unregister(Toggle t) => toggles.Remove(t);
        internal bool AnyOtherOn(Toggle t) => toggles.Any(x => x != t && x.isOn);
        public void NotifyToggleOn(Toggle t) { foreach (var x in toggles.ToList()) if (x != t) x.isOn = false; }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public void SetAllTogglesOff() { var a = allowSwitchOff; allowSwitchOff = true; foreach (var t in toggles.ToList()) t.isOn = false; allowSwitchOff = a; }
    }
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum InputType { Standard, AutoCorrect, Password }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChange { get => onValueChanged; set => onValueChanged = value; }
        public Text textComponent; public Graphic placeholder; public int characterLimit; public ContentType contentType; public LineType lineType; public InputType inputType;
        public TouchScreenKeyboardType keyboardType; public bool readOnly, shouldHideMobileInput;
        public Color selectionColor = new Color(0.66f, 0.8f, 1f, 0.75f); public int caretPosition;
        public string m_Text = "";
        [NonSerialized] bool focused;
        public bool isFocused => focused;
        public bool multiLine => lineType != LineType.SingleLine;
        public string text
        {
            get => m_Text;
            set
            {
                value ??= ""; if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public void ActivateInputField() => focused = true;
        public void DeactivateInputField() { if (!focused) return; focused = false; onEndEdit.Invoke(m_Text); }
        public override void Select() { base.Select(); focused = true; }
        public void ForceLabelUpdate() { if (textComponent != null) textComponent.text = m_Text; }
    }
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public RectTransform content, viewport; public bool horizontal = true, vertical = true, inertia = true; public float decelerationRate = 0.135f, scrollSensitivity = 1f, elasticity = 0.1f;
        public MovementType movementType = MovementType.Elastic; public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 pos = new Vector2(0, 1);
        public Vector2 normalizedPosition { get => pos; set { if (pos == value) return; pos = value; onValueChanged.Invoke(pos); } }
        public float horizontalNormalizedPosition { get => pos.x; set => normalizedPosition = new Vector2(value, pos.y); }
        public float verticalNormalizedPosition { get => pos.y; set => normalizedPosition = new Vector2(pos.x, value); }
        public void StopMovement() => velocity = Vector2.zero;
    }
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f; public bool wholeNumbers; public RectTransform fillRect, handleRect;
        public float m_Value;
        public float value { get => m_Value; set { var v = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) v = Mathf.Round(v); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
        public float normalizedValue { get => Mathf.InverseLerp(minValue, maxValue, m_Value); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
    }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode; public ScreenMatchMode screenMatchMode; public Vector2 referenceResolution = new Vector2(800, 600); public float matchWidthOrHeight, scaleFactor = 1f, referencePixelsPerUnit = 100f;
    }
    public class GraphicRaycaster : BaseRaycaster { public bool ignoreReversedGraphics = true; }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }
    public class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1; public bool ignoreLayout; }
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform rt) { } public static void MarkLayoutForRebuild(RectTransform rt) { } }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
}
