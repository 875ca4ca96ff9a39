/*
 * Base for animators that step a transform through an ordered list of points, one point per
 * execution. Each execution records the current value as the start, lets the subclass turn the
 * next point into a destination, and advances the index. SetIndex redirects just the next
 * execution. Position is read and written through CalcOffset, so a subclass can keep the transform
 * a fixed offset away from the animated point.
 */
using UnityEngine;

public abstract class GlobalShiftAnimator<PointSource> : TransformChangerAnimatorV3, IIndexSettable
{
  /// <summary>
  /// Visited in array order; after the last point the index wraps to zero.
  /// </summary>
  [SerializeField]
  protected PointSource[] points;

  /// <summary>
  /// Index of the point the next execution will use.
  /// </summary>
  private int currPointIndex;
  protected AnimationData initialAnimationData;
  protected abstract void PrepareExecutionInternal(PointSource source);

  protected override  void InitInternalNew()
  {
    pingPong = false;
    // Fallback settings for points that carry no AnimationData, taken from this animator's own
    // ease and speed at initialization.
    initialAnimationData = gameObject.AddComponent<AnimationData>().Init(ease, Speed);
  }

  protected override Ref<Vector3> GetAnimationValue()
  {
    // The animated value is the position minus the offset. Example: with offset (0,0,-40) and the
    // transform at (5,0,-40), the value reads (5,0,0), and writing (1,0,0) puts the transform at
    // (1,0,-40).
    return new Ref<Vector3>(
      ()=>transform.position-CalcOffset(), 
      v3=>transform.position = v3 + CalcOffset()
    );
  }

  /// <summary>
  /// Used by the next execution only; later ones go on from there.
  /// </summary>
  private int overridenIndex = -1;
  protected sealed override bool PrepareExecution()
  {
    if (base.PrepareExecution())
    {
      if (overridenIndex>=0)
      {
        currPointIndex = overridenIndex;
        overridenIndex = -1;
      }
      // Example: with three points and index 3, an error is logged, point 0 is used and the index
      // becomes 1. With no points the index drops to 0, the range check fails and the execution is
      // refused.
      if (currPointIndex >= points.Length)
      {
        Debug.LogError("no events left, currPointIndex: "+currPointIndex+", points.Length: "+points.Length+" " +Utils.LoadedSceneName(), this);
        currPointIndex = 0;
      }
      if (!points.IndexIsInRange(currPointIndex))
      {
        this.Log("index out of range "+currPointIndex);
        return false;
      }
      var nextpoi = points[currPointIndex];
      // Read before the subclass sets DestValue, so the move starts from where the transform is
      // now.
      StartValue = animationValue.Value;
      PrepareExecutionInternal(nextpoi);
      currPointIndex++;
      return true;
    }
    return false;
  }

  protected virtual Vector3 CalcOffset()
  {
    return Vector3.zero;
  }


  public void SetIndex(int i)
  {
    overridenIndex = i;
  }
}
