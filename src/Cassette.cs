using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The friend the player drags (FriendInputHandler) or swipes (SwipeCommand) one nav point at a
/// time. It carries nav points of its own (allNPs), so its links break while it moves, and it tells
/// every step through OnStep.
/// </summary>
public class Cassette : Walker, IFriend, ISwipeReceiver
{
    public Range walkableRange = new Range(-5, 5);
    /// <summary>How far a drag goes before the cassette takes a step.</summary>
    public float stepDistance = 0.5f;

    public List<NavPoint> allNPs = new List<NavPoint>();

    public event Action<CassetteMove> OnStep;

    Vector3 inputDelta, moveDir;
    bool changing;

    protected override Range getWalkableRange() { return walkableRange; }

    protected override WalkerType getWalkerType() { return WalkerType.Cassette; }

    public override bool CheckIfPointTypeWalkable(PointType pointType)
    {
        return pointType == PointType.Regular;
    }

    public override void InitWalker()
    {
        allNPs = GetComponentsInChildren<NavPoint>(true).ToList();
        base.InitWalker();
    }

    /// <summary>Its own nav points are no place to start on.</summary>
    protected override bool ckeckStartNPCollider(Collider c)
    {
        return !c.transform.IsChildOf(transform);
    }

    public void AddInputDelta(Vector3 delta)
    {
        if (IsWalking || !currPoint)
        {
            inputDelta = Vector3.zero;
            return;
        }
        inputDelta += Math3d.ProjectVectorOnPlane(currPoint.Normal, delta);
        if (inputDelta.magnitude >= stepDistance)
        {
            PanStarted(inputDelta);
            inputDelta = Vector3.zero;
        }
    }

    /// <summary>One step toward the boundary of the current point that lies in direction.</summary>
    public void PanStarted(Vector3 direction)
    {
        if (IsWalking || !currPoint)
            return;
        var boundary = currPoint.GetBoundaryByDirection(direction);
        var np = currPoint.GetNavPointInDirection(direction, CheckIfBoundaryWalkable);
        if (!boundary || !np || !MoveTo(np))
            return;
        var d = boundary.FromCenterToBoundaryDir.normalized;
        moveDir = new Vector3(Mathf.Round(d.x * 100) / 100, Mathf.Round(d.y * 100) / 100, Mathf.Round(d.z * 100) / 100);
        var gc = GameController.Instance;
        gc.ConnectionsGenerator.BreakConnections(allNPs);
        gc.BeginWorldChange();
        changing = true;
    }

    protected override void OnDestinationReached()
    {
        base.OnDestinationReached();
        endChange();
        if (OnStep != null)
            OnStep(new CassetteMove(moveDir, currPoint.Normal));
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // A step stopped on the way (Stop, Fallback) ends the change too.
        if (!IsWalking)
            endChange();
    }

    void endChange()
    {
        if (!changing) return;
        changing = false;
        GameController.Instance.EndWorldChange();
    }
}
