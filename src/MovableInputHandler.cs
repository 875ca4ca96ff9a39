using System;
using TouchScript.Gestures.Simple;
using UnityEngine;

/// <summary>
/// Turns a Movable by a pan: the change begins when the pan starts, a Rotatable turns by the angle
/// the pointer sweeps around its axis (DraggableInputHandler slides instead), and the piece snaps
/// to the nearest whole value when the pan ends, which ends the change.
/// </summary>
public class MovableInputHandler : InputHandler
{
    protected Movable movable;
    float lastAngle;

    public override void Init()
    {
        base.Init();
        movable = receiver as Movable ?? GetComponentInParent<Movable>();
        // A Rotatable is turned in the plane across its axis.
        if (movable is Rotatable)
            panGesture.ProjectionNormal = transform.InverseTransformDirection(movable.transform.forward);
    }

    protected override void panStartedInternal(SimplePanGesture panGesture)
    {
        base.panStartedInternal(panGesture);
        movable.BeginChange();
        lastAngle = pointerAngle(panGesture.WorldTransformCenter);
    }

    protected override void pannedInternal(SimplePanGesture panGesture)
    {
        var angle = pointerAngle(panGesture.WorldTransformCenter);
        // A Rotatable's Value counts quarter turns.
        movable.AddDelta(Mathf.DeltaAngle(lastAngle, angle) / 90, false);
        lastAngle = angle;
    }

    protected override void panCompletedInternal(object sender, EventArgs args)
    {
        movable.snappToDestValue(Mathf.Round(movable.Value));
    }

    /// <summary>Angle of the pointer around the piece's forward axis, measured from the parent's right.</summary>
    float pointerAngle(Vector3 pointer)
    {
        var t = movable.transform;
        var axis = t.forward;
        var from = Math3d.ProjectVectorOnPlane(axis, t.parent ? t.parent.right : Vector3.right);
        var to = Math3d.ProjectVectorOnPlane(axis, pointer - t.position);
        return Mathf.Atan2(Vector3.Dot(axis, Vector3.Cross(from, to)), Vector3.Dot(from, to)) * Mathf.Rad2Deg;
    }
}
