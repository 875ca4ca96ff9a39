/*
 * Layers the interfaces for adjustable float values. IChangeable brackets an edit with BeginChange
 * and EndChange, ISwipeReceiver takes a pan direction, IValueChangeable adds the value, its
 * multiplier and delta methods, and IDampableValue adds damped deltas, bounds and flags for
 * cyclic, smoothed and dependent behavior.
 */
using UnityEngine;

public interface IChangeable : IMonoBehaviour
{
  void BeginChange();
  void EndChange();
}

public interface ISwipeReceiver
{
  void PanStarted(Vector3 direction);
}

public interface IValueChangeable : IMonoBehaviour, IChangeable, ISwipeReceiver
{
  float Value            { get; set; }
  float Multiplier       { get; }
  void  AddDelta(float delta, bool instant);
  float ClampDelta(float delta, bool norm);
}

public interface IDampableValue : IMonoBehaviour, IChangeable, IValueChangeable, ISwipeReceiver
{
  void AddDeltaButKeepTransform(float delta);
  void AddDampedDelta(float delta);
  float Min              { get; }
  float Max              { get; }
  bool  Cyclic           { get; }
  bool  DoSmooth         { get; }
  bool  IsDependant      { get; }
}
