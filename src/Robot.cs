using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The player's walker: a tap picks the nav point under it, the Pathfinder finds the fewest hops
/// there, and the robot walks them one MoveTo at a time, each next hop once the last one is reached.
/// </summary>
public class Robot : Walker
{
    public Range walkableRange = new Range(-60, 60);

    readonly List<NavPoint> path = new List<NavPoint>();
    Pathfinder pathfinder;
    /// <summary>Set while a scripted walk (WalkTo) runs: the robot holds its own lock.</summary>
    bool scripted;

    protected override Range getWalkableRange() { return walkableRange; }

    protected override WalkerType getWalkerType() { return WalkerType.Robot; }

    public override void InitWalker()
    {
        base.InitWalker();
        pathfinder = new Pathfinder(CheckIfBoundaryWalkable);
        if (Singleton<TapController>.HasInstance())
            Singleton<TapController>.Instance.Tapped += onTap;
    }

    void onTap(Vector2 screenPos)
    {
        var nps = GameController.Instance.ConnectionsGenerator.ClosestNavPoints(screenPos, np => CheckIfPointTypeWalkable(np.PointType));
        if (nps == null || currPoint == null)
            return;
        var cam = Camera.main;
        var candidates = nps.Where(np => CheckIfPointTypeWalkable(np.PointType))
            .OrderBy(np => (screenPos - (Vector2)cam.WorldToScreenPoint(np.Position)).sqrMagnitude).ToList();
        NavPoint goal = null;
        List<NavPoint> found = null;
        foreach (var np in candidates)
            if ((found = findPath(np)) != null) { goal = np; break; }
        goal = goal ?? candidates.FirstOrDefault();
        if (goal == null)
            return;
        var reachable = found != null && walkPath(found, null);
        if (Singleton<TapIndication>.HasInstance())
        {
            var indication = Singleton<TapIndication>.Instance;
            indication.DrawOuterTap(goal);
            indication.DrawInnerTap(goal, reachable);
        }
        if (!reachable && animator)
            appearenceController.Shrug(cam.WorldToScreenPoint(transform.position).x > screenPos.x);
    }

    /// <summary>The hops from the current point to goal (the point itself when there), or null.</summary>
    List<NavPoint> findPath(NavPoint goal)
    {
        if (goal == currPoint)
            return new List<NavPoint> { goal };
        List<NavPoint> found;
        return pathfinder.FindPath(currPoint, goal, out found) && found.Any() ? found : null;
    }

    bool walkPath(List<NavPoint> hops, Object commander)
    {
        path.Clear();
        path.AddRange(hops);
        return nextHop(commander);
    }

    bool nextHop(Object commander)
    {
        if (path.Any() && MoveTo(path[0], path.Count == 1, commander))
            return true;
        path.Clear();
        endScripted();
        return false;
    }

    /// <summary>
    /// Walks to the nav point of target (WalkCommand); it goes on while input is off, as the
    /// robot commands itself through its own lock until it arrives or stops. The walk starts on
    /// the next frame: a point's reserve events (a door's walk-out) call this while the robot is
    /// still being put on that point, so its path starts from there.
    /// </summary>
    public void WalkTo(Transform target)
    {
        Task.WaitForNumOfFrames(1, () => { if (this && target) walkTo(target); });
    }

    void walkTo(Transform target)
    {
        var goal = target.GetComponentInChildren<NavPoint>();
        var found = goal ? findPath(goal) : null;
        if (found == null)
        {
            Debug.LogError("no path to " + target.name, this);
            return;
        }
        if (!LockedBy(this))
            LockInput(this);
        scripted = true;
        walkPath(found, this);
    }

    void endScripted()
    {
        if (!scripted) return;
        scripted = false;
        if (LockedBy(this)) UnlockInput(this);
    }

    protected override void OnDestinationReached()
    {
        base.OnDestinationReached();
        if (path.Any() && path[0] == currPoint)
            path.RemoveAt(0);
        if (path.Any())
        {
            if (!nextHop(scripted ? this : null))
                appearenceController.Idle();
        }
        else
        {
            // Also when the last hop was walked toward as an inner one (tapped again on the way).
            appearenceController.Idle();
            endScripted();
        }
    }

    protected override void stopWalking(bool idleAnimation)
    {
        path.Clear();
        endScripted();
        base.stopWalking(idleAnimation);
    }

    public override List<NavPoint> GetFuturePoints()
    {
        return IsWalking ? path.ToList() : base.GetFuturePoints();
    }

    protected override void StepOntoPoint(NavPoint newPoint, NavBoundary stepOnBoundary, NavBoundary stepOutBoundary)
    {
        base.StepOntoPoint(newPoint, stepOnBoundary, stepOutBoundary);
        if (stepOnBoundary)
            SoundManager.Play(newPoint.PointType == PointType.Ladder ? Sounds.ClimbLadder : Sounds.Step, true);
    }

    void OnDestroy()
    {
        if (Singleton<TapController>.HasInstance())
            Singleton<TapController>.Instance.Tapped -= onTap;
    }
}
