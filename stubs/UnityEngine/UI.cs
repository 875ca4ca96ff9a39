// Stand-in of the Unity engine: UnityEvents, Canvas, CanvasGroup and the UI graphics and controls (state and events, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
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
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    [RequireComponent(typeof(RectTransform))] public class Canvas : Behaviour { public RenderMode renderMode; public Camera worldCamera; public float planeDistance = 100f; public int sortingOrder; }
    public class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true, ignoreParentGroups; }
    /// <summary>
    /// Returns rt.rect and ignores canvas, while Unity snaps the rect to whole pixels when the
    /// canvas is pixel-perfect.
    /// </summary>
    public static class RectTransformUtility { public static Rect PixelAdjustRect(RectTransform rt, Canvas canvas) => rt.rect; }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white; public Material material;
        /// <summary>
        /// Does nothing here; in Unity it marks the graphic's layout, vertices and material for
        /// rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
    }
    public class Text : Graphic { public string text = ""; public int fontSize = 14; }
    public class Image : Graphic { public Sprite sprite; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        // Unity's rule: interactable, and every enabled CanvasGroup up the chain allows it (up to one that ignores its parents).
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
    }
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();   // the host raises it when an edit ends
        public OnChangeEvent onValueChange { get => onValueChanged; set => onValueChanged = value; }
        [SerializeField] string m_Text = "";
        public bool isFocused { get; private set; }
        public string text { get => m_Text; set { value ??= ""; if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); } }
        /// <summary>
        /// Sets focus at once here, while Unity only marks the field and focuses it on a later
        /// update.
        /// </summary>
        public void ActivateInputField() => isFocused = true;
    }
    public class ScrollRect : UIBehaviour { public float verticalNormalizedPosition = 1f; }
}
