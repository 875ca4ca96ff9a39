/*
 * Lists the easing variants callers can pick and declares EaseFunc, a generic delegate that takes
 * an ease, start and end values and a lerp amount and returns a result of the same type. The
 * members have implicit values, so inserting one shifts every later number.
 */
using UnityEngine;

/// <summary>
/// Different easing types.
/// </summary>
public enum EaserEase
{
    InSine,
    OutSine,
    InOutSine,
    InBack,
    OutBack,
    InOutBack,
    InCubic,
    OutCubic,
    InOutCubic,
    InElastic,
    OutElastic,
    InOutElastic,
    InBounce,
    OutBounce,
    InOutBounce,
    HalfBounceHalfBounce,
    Instant,
    Linear,
    OutBounceHeavy,
    Test,
    OutBounceLight,
    OvershootSmall
}

public delegate T EaseFunc<T>(EaserEase ease, T from, T to, float lerpVal);
