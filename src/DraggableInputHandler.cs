/*
 * Drags one movable value with a pan. Pan start saves the value and the pan center, and each
 * update sets the value to that start value plus the displacement projected on forward.
 */
using TouchScript.Gestures.Simple;
using UnityEngine;

public class DraggableInputHandler : MovableInputHandler
{
	float panStartedValue;

	protected override void panStartedInternal(SimplePanGesture panGesture)
	{
		base.panStartedInternal(panGesture);
		panStartedValue = movable.Value;
		panStartedWorldTransformCenter = panGesture.WorldTransformCenter;
	}

	protected override void pannedInternal(SimplePanGesture panGesture)
	{
		var shift = panGesture.WorldTransformCenter - panStartedWorldTransformCenter;
		// Only motion along forward counts, and sideways motion drops out.
		float shiftValue = Vector3.Dot(shift, transform.forward);
		movable.Value = panStartedValue + shiftValue;
	}
}
