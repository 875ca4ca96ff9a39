/*
 * Shift animator whose points are scene transforms. Each move targets a point's world position,
 * using that point's AnimationData or else the initial fallback, and the animator can optionally
 * jump to the first point on start.
 */
using UnityEngine;

public class GlobalShiftAnimatorTransform : GlobalShiftAnimator<Transform>
{
  [SerializeField]
  protected bool executeInstantlyOnStart;

  protected override  void InitInternalNew()
  {
    base.InitInternalNew();
    // Executing and then fast-forwarding places the transform at the first point without a visible
    // move.
    if (executeInstantlyOnStart && points!=null && points.Length>0)
    {
      Execute(0, null, this);
      FastForward();
    }
  }

  protected override void PrepareExecutionInternal(Transform source)
  {
    DestValue = source.position;
    var data = source.GetComponent<AnimationData>();
    if (!data)
    {
      data = initialAnimationData;
    }
    SetAnimationData(data);
  }
}
