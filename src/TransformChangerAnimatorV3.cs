/*
 * Eases Vector3 transform values between start and destination with Easer.Ease.
 */
using UnityEngine;

public abstract class TransformChangerAnimatorV3 : TransformChangerAnimator<Vector3> {
	protected override EaseFunc<Vector3> getEaseFunc() {
		return Easer.Ease;
	}
}
