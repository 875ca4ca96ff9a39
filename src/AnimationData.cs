/*
 * Per-point animation settings: a component that holds a speed, an ease and a destination value, a
 * plain-object snapshot of those values, and a subclass for the camera.
 */
using UnityEngine;

public class AnimationData: MonoBehaviour
{
  public float Speed = 1;
  public float destValue = 15;
  public EaserEase Ease = EaserEase.InOutSine;

  /// <summary>
  /// Returns this, so adding and setting up the component fit in one expression, as in
  /// AddComponent&lt;AnimationData&gt;().Init(...); destValue is left unchanged.
  /// </summary>
  public AnimationData Init(EaserEase ease, float speed)
  {
    Ease = ease;
    Speed = speed;
    return this;
  }

  /// <summary>
  /// The new object holds its own copies of the values, so later edits to the component don't
  /// change it.
  /// </summary>
  public AnimationDataData GetData()
  {
    return new AnimationDataData {Speed = Speed, destValue = destValue,Ease = Ease};
  }
}

public class AnimationDataData
{
  public float Speed = 1;
  public float destValue = 15;
  public EaserEase Ease = EaserEase.InOutSine;
}


/// <summary>
/// Placed on a point so the camera animator also changes the camera size; PointOfInterest writes
/// its camera size into destValue.
/// </summary>
public class CameraAnimationData: AnimationData
{
}
