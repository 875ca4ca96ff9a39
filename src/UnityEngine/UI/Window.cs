/*
 * Keeps a stack of UI windows in a static list whose last entry is the active window. Opening puts
 * a window on top in one of three modes: stack (the previous top loses focus), replace (the
 * previous top is hidden), or lay on (the previous top stays visible but stops taking input). The
 * opened window is then reparented under the WindowManager. Hiding pops windows and refocuses the
 * new top, and the back button goes to the active window's controller. The WindowManager's initial
 * window is never closed. Every state change goes through SetOpened, which toggles the opener
 * sequence or the GameObject, the canvas group and the subscriber events.
 */
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;
using System.Linq;

namespace UnityEngine.UI {

    [RequireComponent(typeof (CanvasGroup))]
    public sealed class Window : ExtendedBehaviour, IInitable {

        public bool debugOnly;
        public bool reportAnalytics;
        public bool containsExternalLinks;
        public bool enableWindow = true;
        public bool respondToBackButton = true;
        public ScriptableEvent[] OpenedStateSubscribers = new ScriptableEvent[0];

        public void SetActiveRecursiveUp() {
            // In release builds, debug-only windows stay disabled.
            if (ScriptableObjectSingleton<ProjectSettings>.Instance.Release && debugOnly) {
                enableWindow = false;
            }
            // Activates every parent up to the WindowManager, so the window can show even when it
            // sits under inactive objects.
            if (enableWindow) SetActiveRecursiveUpToWindowManager(transform);
            else gameObject.SetActive(false);
        }
        
        public void Init() {
            controller = GetComponent<IWindowController>();
            if (controller != null) controller.InitController();
            canvasGroup = this.GetOrAddComponent<CanvasGroup>();
            opener = GetComponent<EventSequence>();
            if (opener) {
                // SetOpened treats a completed opener as closed. Here every window except the
                // initial one starts closed, and FastForward jumps straight to that state without
                // animating.
                opener.Completed = !isInitial();
                opener.FastForward();
            }
        }

        private void SetActiveRecursiveUpToWindowManager(Transform tr) {
            if (tr) {
                tr.gameObject.SetActive(true);
                var wm = tr.GetComponent<WindowManager>();
                // Recursion stops at the first object that has a WindowManager, or above the root.
                if (!wm) SetActiveRecursiveUpToWindowManager(tr.parent);
            }
        }
        
        private static readonly List<Window> windows = new List<Window>();
        
        public static void OnDestroy(object dummy = null, object dummy2 = null) { windows.Clear(); }
        
        #region open / replace
        
        public void Open() {
            open(this, StackMode.Stack);
        }
        
        public void ReplaceActiveWindow() {
            open(this, StackMode.Replace);
        }
        
        public void LayOnActiveWindow() {
            open(this, StackMode.LayOn);
        }
        
        private static void open(Window window, StackMode stackMode) {
            // With the ForChilds setting on, windows marked as holding external links never open.
            if (ScriptableObjectSingleton<ProjectSettings>.Instance.ForChilds && window.containsExternalLinks) return;
            if (window == null) {
                Debug.LogError("Window.open(): window was null!");
                return;
            }
            if (ActiveWindow == window) {
                Debug.LogError("Window.open(): already active: " + window.name, window);
                return;
            }

            // Reopening a window that is already in the stack pops every window above it until it
            // is on top, instead of adding a duplicate.
            if (isOpened(window))
                while (ActiveWindow != window)
                    hideActiveWindow(window.name, focusNext: true);
            else {
                if (ActiveWindow) {
                    switch (stackMode) {
                        // Replace pops the current top without refocusing the window below. Stack
                        // runs the full close path on the previous top but reports it to its
                        // controller as a focus loss.
                        case StackMode.Replace: hideActiveWindow(window.name, focusNext: false); break;
                        case StackMode.LayOn: ActiveWindow.setInteractable(false); break;
                        case StackMode.Stack: ActiveWindow.SetFocus(false); break;
                    }
                }
                windows.Add(window);
                var tr = window.transform;
                tr.SetParent(Singleton<WindowManager>.Instance.transform);
                tr.SetAsLastSibling();
                // focusSetter is false, so the controller gets OnSetOpened rather than OnFocused.
                window.SetOpened(true, focusSetter: false);
            }
        }
        #endregion
        
        #region close / active
        public static Window ActiveWindow { get { return windows.Any() ? windows.Last() : null; } }
        
        /// <summary>
        /// Закрыть экран
        /// </summary>
        public void Hide() {
            if (ActiveWindow == null) {
                Debug.LogError("ActiveWindow == null: " + transform.LogSceneAndHierarchy());
                return;
            }
            // Nothing can be hidden while the initial window is on top.
            if (ActiveWindow.isInitial()) return;
            if (isOpened(this)) {
                // A window below the top is removed from the list without refocusing any other
                // window.
                if (IsActive()) hideActiveWindow("close " + name, focusNext: true);
                else hide_internal();
            }
            else Debug.LogError("window not opened! " + name, this);
        }
        
        private static bool isOpened(Window w) {
            return windows.Contains(w);
        }
        #endregion
        
        #region on back button pressed
        public static void onBackButtonPressed(object dummy = null, object dummy2 = null) {
            if (ActiveWindow) ActiveWindow.onBackButton();
        }
        
        public bool IsActive() {
            return ActiveWindow == this;
        }
        
        /// <summary>
        /// focusSetter chooses the controller callback: OnFocused for focus changes, OnSetOpened
        /// for open and close. Analytics fire only when the window is opened or focused again.
        /// </summary>
        private void SetOpened(bool opened, bool focusSetter) {
            if (reportAnalytics && opened) GaWrapper.WindowOpened(this);
            if (opener != null) {
                // A completed opener means closed, so this is the inverse of opened.
                opener.Completed = !opened;
            }
            else {
                gameObject.SetActive(opened);
            }
            setInteractable(opened);
            setBlockRaycasts(opened);
            OpenedStateSubscribers.ForEachX(s=>s.Completed = opened);
            if (controller != null) {
                // Focus changes from stacking and unstacking reach OnFocused. Real opening and
                // closing reach OnSetOpened.
                if (focusSetter) controller.OnFocused(opened);
                else controller.OnSetOpened(opened);
            }
        }
        
        private EventSequence opener;
        
        private void SetFocus(bool focus) {
            SetOpened(focus, true);
        }
        
        private void hide_internal() {
            // Both the initial-window check and the stack check are repeated here because
            // hideActiveWindow calls this directly.
            var opened = !isInitial() && isOpened(this);
            if (opened) {
                windows.Remove(this);
                SetOpened(false, false);
            }
            else Debug.LogError("cant close initialWindow window or not opened");
        }
        
        private static void hideActiveWindow(string caller, bool focusNext) {
            var window = ActiveWindow;
            if (window) {
                if (!window.isInitial()) {
                    window.hide_internal();
                    window = ActiveWindow;
                    // focusNext is false only for Replace, where a new window is about to go on
                    // top of the revealed one.
                    if (window) window.SetFocus(focusNext);
                }
                else Debug.LogError("cant close initialWindow window, caller: " + caller);
            }
        }
        #endregion
        
        private bool isInitial() {
            return this == Singleton<WindowManager>.Instance.initialWindow;
        }
        
        private void setInteractable(bool interactable) {
            if (canvasGroup) canvasGroup.interactable = interactable;
            else Debug.LogError("Window.setInteractable(): canvasGroup == null: " + name + "; " + transform.LogSceneAndHierarchy());
        }
        
        private void setBlockRaycasts(bool blockRaycasts) {
            if (canvasGroup) canvasGroup.blocksRaycasts = blockRaycasts;
            else Debug.LogError("Window.setBlockRaycasts(): canvasGroup == null: " + name + "; " + transform.LogSceneAndHierarchy());
        }
        
        private void onBackButton() {
            if (respondToBackButton) {
                // A controller handles the back button itself. Without a controller, the window
                // simply hides.
                if (controller != null) controller.OnBackButton();
                else Hide();
            }
            else Debug.Log("window cant responce to back button " + name, this);
        }
        
        public static void UpdateStatic() { if (BackButtonPressed()) onBackButtonPressed(); }
        
        public static bool BackButtonPressed() {
            // Either the Escape key or a release of mouse button 3 counts as back.
            var pressed = Input.GetKeyDown(KeyCode.Escape)
                          || Input.GetMouseButtonUp(3);
            // In ForChilds mode, a back press also turns sound off, through the pause menu if one
            // exists, otherwise through the settings window's sound and music toggles.
            if (ScriptableObjectSingleton<ProjectSettings>.Instance.ForChilds && pressed) {
                var pmc = FindObjectOfType<PauseMenuController>();
                if (pmc) pmc.SetSoundToggle(false);
                else if (Singleton<SettingsWindowController>.HasInstance()) {
                    var swc = Singleton<SettingsWindowController>.Instance;
                    swc.SoundToggle.isOn = false;
                    swc.MusicToggle.isOn = false;
                }
            }
            return pressed;
        }
        
        private IWindowController controller;
        
        public void SwitchCanvasGroupActive() { SwitchCanvasGroupActive(canvasGroup); }
        /// <summary>
        /// Flips the group between enabled and disabled, based on its current interactable flag.
        /// </summary>
        public void SwitchCanvasGroupActive(CanvasGroup canvas) { canvas.SetEnabledX(!canvas.interactable); }
        private CanvasGroup canvasGroup;
    }
}
