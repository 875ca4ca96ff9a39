/*
 * Shift animator over fixed world positions; each position becomes the destination directly, and
 * the animation settings stay unchanged.
 */
using UnityEngine;

public class GlobalShiftAnimatorVector3 : GlobalShiftAnimator<Vector3>
{
  protected override void PrepareExecutionInternal(Vector3 source)
  {
    DestValue = source;
  }
}
