/*
 * Turns pan gestures into position deltas for an IFriend receiver. Pan start records the world pan
 * center and CamScale, which is the dot of the gesture's projection normal, in friend space, with
 * the camera forward. Each update first shifts the last position along the camera forward so that
 * motion along that normal cancels, then sends the remaining difference to the friend.
 */
using System;
using TouchScript.Gestures.Simple;
using UnityEngine;

public class FriendInputHandler : InputHandler
{
	IFriend friend;
	Vector3 lastPosition;
	float CamScale;

	public override void Init()
	{
		base.Init();
		friend = receiver as IFriend;
	}

	protected override void panStartedInternal(SimplePanGesture panGesture)
	{
		panStartedWorldTransformCenter = panGesture.WorldTransformCenter;
		lastPosition = panStartedWorldTransformCenter;

		var drag = friend.Transform().TransformDirection(panGesture.ProjectionNormal);
		CamScale = Vector3.Dot(drag, Camera.main.transform.forward);
	}

	protected override void pannedInternal(SimplePanGesture panGesture)
	{
		var drag = friend.Transform().TransformDirection(panGesture.ProjectionNormal);

		float delta = Vector3.Dot(panGesture.WorldTransformCenter - lastPosition, drag);
		// The 0.001 threshold skips tiny drifts, and the CamScale check avoids dividing by zero
		// when the normal is perpendicular to the camera forward.
		if (Math.Abs(delta) > 0.001f && CamScale != 0)
		{
			Vector3 camDrag = delta * Camera.main.transform.forward / CamScale;
			lastPosition += camDrag;
		}

		var inputDelta = (panGesture.WorldTransformCenter - lastPosition);
		// The next update then measures only new motion.
		lastPosition = panGesture.WorldTransformCenter;
		friend.AddInputDelta(inputDelta);
	}
}
