/*
 * Animates local scale toward destScale, which defaults to one. SaveDestinationPosition stores the
 * current scale in that field, and Awake copies the field into DestValue.
 */
using UnityEngine;

public class ScaleAnimator : TransformChangerAnimatorV3, ICurrentPositionSaveable
{
  public Vector3 destScale = Vector3.one;
  void ICurrentPositionSaveable.SaveDestinationPosition()
  {
    destScale = transform.localScale;
  }

  void Awake()
  {
    DestValue = destScale;
  }

  protected override Ref<Vector3> GetAnimationValue()
  {
    return new Ref<Vector3>(
      ()=>transform.localScale,
      v3=>transform.localScale = v3);
  }
}
