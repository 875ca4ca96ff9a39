using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Behaviors;
using TouchScript.Hit;

/// <summary>
/// Item's "interface".
/// </summary>
public interface IInitable
{
  /// <summary>
  /// One initialisation entry point shared by implementing items.
  /// </summary>
  void Init();
}
