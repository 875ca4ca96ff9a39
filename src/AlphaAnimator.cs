/*
 * After base initialization, sets the float animator's destination to the inspector value
 * destAlpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaAnimator : ScriptableAnimatorFloat
{
  public float destAlpha;

  protected override  void InitInternal()
  {
    base.InitInternal();
    DestValue = destAlpha;
  }
}
