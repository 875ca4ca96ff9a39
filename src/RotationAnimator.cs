/*
 * Animates local rotation toward a stored destination, which SaveDestinationPosition captures from
 * the current rotation.
 */
using UnityEngine;

public class RotationAnimator : TransformChangerAnimator<Quaternion>, ICurrentPositionSaveable
{
  [SerializeField]
  Quaternion destRotation;


  public void Awake()
  {
    // DestValue takes destRotation only here, so a later SaveDestinationPosition changes the field
    // but not DestValue.
    DestValue = destRotation;
  }

  protected override Ref<Quaternion> GetAnimationValue()
  {
    return new Ref<Quaternion>(
      ()=>transform.localRotation,
      q=>transform.localRotation = q);
  }

  public void SaveDestinationPosition()
  {
    destRotation = transform.localRotation;
  }

  protected override EaseFunc<Quaternion> getEaseFunc()
  {
    return Easer.Ease;
  }
}
