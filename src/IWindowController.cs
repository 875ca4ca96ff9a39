using UnityEngine;

// Base primitive for windows with some callbacks.
public interface IWindowController
{
  void InitController();
  /// <summary>
  /// Callbacks for open and focus changes, each with a single flag.
  /// </summary>
  void OnSetOpened(bool opened);
  void OnFocused(bool focused);
  void OnBackButton ();
}
