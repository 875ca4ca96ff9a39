/*
 * For Rotatable targets, running this event only logs an error and ends.
 */
using System.Collections;
using UnityEngine;

public class RotatableSnapper : MovableSnapper<Rotatable>
{
  protected override IEnumerable ContinuousExecution(object parameter)
  {
    Debug.LogError("Not Implemented", this);
    yield break;
  }
}
