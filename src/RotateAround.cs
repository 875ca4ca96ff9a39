/*
 * Event that switches an endless spin of the object, about a local axis through its own position,
 * on or off.
 */
using UnityEngine;
using System.Collections;

public class RotateAround : ScriptableEvent
{
  public Vector3 axis;

  private Task rotation;

  protected override bool InstantExecution(object parameter)
  {
    // When Completed is true, a new spinning task starts; otherwise the stored task is stopped if
    // it is running.
    if (Completed)
    {
      rotation = new Task(rotate(), false, true);
    }
    else
    {
      rotation.StopIfRunning();
    }
    return true;
  }

  IEnumerator rotate()
  {
    while(true)
    {
      // Turns by Speed degrees every frame, not scaled by frame time; the local axis is converted
      // to world space each frame.
      transform.RotateAround(transform.position, transform.TransformDirection(axis), Speed);
      yield return null;
    }
  }
}
