namespace UnityEngine.UI {

    /// <summary>
    /// How Window.open treats the active window: Stack closes it through the focus callback,
    /// Replace pops it, LayOn keeps it visible but not interactable.
    /// </summary>
    public enum StackMode { Stack, Replace, LayOn }
}
