/*
 * For Draggable targets, running this event only logs an error and ends.
 */
using System.Collections;
using UnityEngine;

public class DraggableSnapper : MovableSnapper<Draggable>
{
  protected override IEnumerable ContinuousExecution(object parameter)
  {
    Debug.LogError("Not Implemented", this);
    yield break;
  }
}
