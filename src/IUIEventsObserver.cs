/*
 * Receives a RectTransform whenever that RectTransform's dimensions change.
 */
using UnityEngine;

public interface IUIEventsObserver
{
  void RectTransformDimensionsChange (RectTransform rectTransform);
}
