/*
 * A base behaviour for characters that move between NavPoints. InitWalker must run first: it
 * caches the camera, duplicates the shadow, asks the subclass for its walkable angle range and
 * walker type, creates the appearance controller and snaps the walker onto a nearby NavPoint.
 * MoveTo checks locks, input and boundaries, reserves the destination and runs one or two legs in
 * a coroutine task. At the end of the first leg StepOntoPoint reparents the walker; the last leg
 * ends in OnDestinationReached. A separate look task turns the walker, and LateUpdate lifts the
 * model toward the camera by the rising value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

// ReSharper disable AccessToStaticMemberViaDerivedType
public abstract partial class Walker : MonoBehaviour
{
    /// <summary>
    /// SetMovementState in the appearance controller overwrites this on every move.
    /// moveToDestinations passes moveSpeed / distance to Easer.LerpToOne, so a 2-unit leg at speed
    /// 10 gets a rate of 5.
    /// </summary>
    public float moveSpeed = 10;

    /// <summary>
    /// When this is zero, StartLookToCor starts no turn at all.
    /// </summary>
    public float rotationSpeed = 2;

    /// <summary>
    /// Applied when either end of a move is a ladder, so a base speed of 10 becomes 5.
    /// </summary>
    public float ladderSpeedMultiplier = 0.5f;

    [SerializeField]
    protected WalkerAppearenceController appearenceController;

    public Animator animator;

    public Transform model;
    public Projector shadow;

    /// <summary>
    /// InitWalker replaces this with the shadow and one duplicate. The appearance controller reads
    /// an Animator from each entry when it is constructed.
    /// </summary>
    [HideInInspector]
    public Projector[] shadows = new Projector[0];

    public float ladderClearance = 0.25f;

    public float stairsClearance = 0.05f;

    /// <summary>
    /// How long the appearance controller holds WaitBeforeMove or WaitAfterMove when the walker
    /// grabs or releases a ladder.
    /// </summary>
    public float grabLadderTime = 0.3f;

    /// <summary>
    /// Bounds of the random wait between plain idle and a look-around animation.
    /// </summary>
    public Range lookAroundDelay = new Range(2, 4);

    public WalkerType WalkerType { get; private set; }

    /// <summary>
    /// Changed only by StepOntoPoint.
    /// </summary>
    public virtual NavPoint currPoint { get; private set; }

    /// <summary>
    /// Set for the whole of a move. Cleared by OnDestinationReached, or by Stop while the walker is
    /// still on its first leg.
    /// </summary>
    protected NavPoint currDestination;

    protected Task movingTask;

    public virtual bool IsWalking
    {
        get { return movingTask.IsRunning() && currDestination != null; }
    }

    /// <summary>
    /// True during the first leg of a move to another point. Once StepOntoPoint makes the
    /// destination the current point, this turns false.
    /// </summary>
    protected bool IsWalkingToBoundary
    {
        get { return IsWalking && currPoint != currDestination; }
    }

    /// <summary>
    /// Obstacle layers that make OnTriggerEnter call Fallback.
    /// </summary>
    protected LayerMask fallbackCollisionMask;

    /// <summary>
    /// Objects that hold an input lock. While any are present, only they may command MoveTo.
    /// </summary>
    protected List<Object> lockers = new List<Object>();

    private Camera cam;

    /// <summary>
    /// Order matters. The shadows must exist before the appearance controller reads their
    /// animators, and the controller must exist before placement calls Idle and SetMovementState on
    /// it.
    /// </summary>
    public virtual void InitWalker()
    {
        cam = Camera.main;
        if (shadow)
        {
            var shadow2 = shadow.gameObject.Duplicate().GetComponent<Projector>();
            shadows = new [] {shadow, shadow2};
        }
        walkableAngle = getWalkableRange();
        WalkerType = getWalkerType();
        appearenceController = new WalkerAppearenceController(this);

        if (!PlaceIntoStartNavPoint())
        {
            Debug.LogError("place walker near some NavPoint", this);
        }
    }

    protected virtual bool PlaceIntoStartNavPoint()
    {
        // Looks for NavPoint colliders within 0.2 units and tries them nearest first. If none
        // gives a usable point, it tries the points of the parent transform, but only when the
        // parent's first child has a Collider. Returns false when neither search places the
        // walker.
        var colliders = Physics.OverlapSphere(this.transform.position, 0.2f, 1 << Layers.NavPoints).Where(ckeckStartNPCollider);
        var ordered = colliders.OrderBy(c => (c.transform.position - transform.position).sqrMagnitude);
        // Any stops at the first success, so the walker is placed only once.
        if (ordered.SelectMany(coll => NavPoint.GetNavPoints(coll)).Any(tryPlaceToInitialPoint))
            return true;
        var parent = transform.parent;
        if (parent && parent.GetChild(0).GetComponent<Collider>())
        {
            var navPoints = NavPoint.GetNavPoints(parent);
            if (navPoints != null && navPoints.Any(tryPlaceToInitialPoint))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Hook for subclasses to reject start colliders. The base accepts every collider.
    /// </summary>
    protected virtual bool ckeckStartNPCollider(Collider c)
    {
        return true;
    }

    /// <summary>
    /// A walker never starts on a ladder point. It also takes over the point's Rising value.
    /// </summary>
    private bool tryPlaceToInitialPoint(NavPoint np)
    {
        if (np != null && np.PointType != PointType.Ladder)
        {
            SetAtPointInstantly(np, true);
            rising = np.Rising;
            return true;
        }
        return false;
    }

    public void SetAtPointInstantly(Transform point)
    {
        // Uses the first NavPoint found on the transform.
        SetAtPointInstantly(NavPoint.GetNavPoints(point)[0]);
    }

    /// <summary>
    /// Stops any movement and snaps to the point. Only a point free of walkers is reserved, stepped
    /// onto and given an idle appearance. Otherwise the walker is moved there, but currPoint stays
    /// unchanged.
    /// </summary>
    public void SetAtPointInstantly(NavPoint point, bool saveRotation = false)
    {
        stopWalking(true);
        SetToPointPosition(point, saveRotation);
        if (point.FreeFromWalkers)
        {
            SendWalkEvent(point, WalkEventType.Reserve, null);
            StepOntoPoint(point, null, null);
            appearenceController.SetMovementState(point, point);
            appearenceController.Idle();
        }
    }

    public void SetToPointPosition(NavPoint point, bool saveRotation = false)
    {
        transform.localPosition = Vector3.zero;
        transform.position = point.Position;
        // The parent setter keeps world position, so the walker stays at point.Position under the
        // new root.
        transform.parent = point.Root;

        // Keeps the current forward direction but takes the point normal as the up vector.
        if (saveRotation)
            transform.rotation = Quaternion.LookRotation(transform.forward, point.Normal); // save up vector
        else
            transform.localRotation = Quaternion.identity;
    }

    public bool IsChildOf(IWalkEventsReceiver eventsReceiver)
    {
        // Null current or destination points are skipped by the p && check.
        return getCurrAndDestPoints().Any(p => p && p.IsChildOf(eventsReceiver));
    }

    protected virtual IEnumerable<NavPoint> getCurrAndDestPoints()
    {
        return new[] { currPoint, currDestination };
    }

    /// <summary>
    /// Returns false if another object holds the lock, if input is off and the commander holds no
    /// lock, for a null destination, for an unconnected destination, for a blocked boundary or for
    /// an occupied destination. Returns true without restarting when the destination is already the
    /// current one.
    /// </summary>
    public bool MoveTo(NavPoint newDestination, bool idleOnFinish = true, Object commander = null)
    {
        if (!canBeControlledBy(commander))
            return false;
        
        if (!GameController.inputEnabled && !LockedBy(commander))
            return false;
        
        if (newDestination == null)
        {
            Debug.LogError("newDestination is null!");
            return false;
        }
        if (newDestination == currDestination)
            return true;
        // Index 0 is the boundary on the current point's side and index 1 the one on the
        // destination's side, as used below.
        var allBoundaries = currPoint.GetConnectingBoundaries(newDestination);
        // When the target is the walker's own point, the boundary and occupancy checks and the
        // crossing leg are all skipped. Only the leg to the point's walk position is run.
        var reachingItself = newDestination == currPoint; // click on walker, or click on a stairs ladders door
        if (!reachingItself)
        {
            if (allBoundaries == null) // no connection between points
                return false;
            
            foreach (var boundary in allBoundaries)
            {
                // Each boundary's parent point runs UpdateVisible before its Walkable flag is
                // read. A single unwalkable boundary rejects the move.
                boundary.ParentNavPoint.UpdateVisible();  
                if (!boundary.Walkable) // walker can't go through a boundary (wall for example)
                    return false;
            }

            if (!newDestination.FreeFromWalkers) 
                return false;
        }

        var destPoints = new List<DestinationPoint>();
        if (!reachingItself)
        {
            var thisNavBoundary = allBoundaries[0];
            var otherNavBoundary = allBoundaries[1];

            look(thisNavBoundary, otherNavBoundary);

            // The destination is reserved at the start of the move. Stop unreserves it if the move
            // is interrupted before the walker steps on.
            SendWalkEvent(newDestination, WalkEventType.Reserve, otherNavBoundary);

            Vector3 thisBoundaryPos;
            
            // With a ladder on either side, both boundary positions come from the ladder's walk
            // position projected to the screen. This lines the two sides up visually across
            // different roots.
            var throughALadder = allBoundaries.FirstOrDefault(point => point.PointType == PointType.Ladder);
            Vector3 otherBoundaryPos;
            if (throughALadder)
            {
                var posOnLadder = throughALadder.WalkPosition(this);
                var ladderScreenPoint = cam.WorldToScreenPoint(posOnLadder);
                thisBoundaryPos = thisNavBoundary.ScreenPointToWalkPosition(ladderScreenPoint, this);
                otherBoundaryPos = otherNavBoundary.ScreenPointToWalkPosition(ladderScreenPoint, this);
            }
            else
            {
                thisBoundaryPos = thisNavBoundary.RelativeToRootWalkPosition(this);
                otherBoundaryPos = otherNavBoundary.RelativeToRootWalkPosition(this);
            }
            // The first leg ends at this side's boundary. Its callback moves the walker onto the
            // new point and jumps to otherBoundaryPos, which is in the new root's local space.
            destPoints.Add(new DestinationPoint
            {
                LocalPosition = thisBoundaryPos,
                ReachedCallback = () 
                    => {
                        StepOntoPoint(newDestination, otherNavBoundary, thisNavBoundary);
                        transform.localPosition = otherBoundaryPos;
                    }
            });
        }

        // This position is relative to the destination's root. It is valid because by then the
        // first leg's callback has reparented the walker.
        destPoints.Add(
            new DestinationPoint
            {
                LocalPosition = newDestination.RelativeToRootWalkPosition(this),
                ReachedCallback = reached
            });
            
        // Stopping a move still in its first leg unreserves its old destination before
        // currDestination is overwritten.
        if (IsWalking)
            Stop(false);

        if (reachingItself)
        {
            //IDLE идл
            appearenceController.Idle();
        }
        else
        {
            appearenceController.SetMovementState(currPoint, newDestination);
        }
        // currDestination must be set before calcRisingCompensation, which reads both currPoint
        // and currDestination.
        currDestination = newDestination;
        rising = newDestination.Rising;
        calcRisingCompensation();
        // Also stops a task that still runs with a null destination, which IsWalking does not
        // count as walking.
        movingTask.StopIfRunning();
        movingTask = new Task(moveToDestinations(destPoints), stopOnNewCoroutineStart : true);
        return true;

        // Runs after the last leg, once any WaitAfterMove hold has ended.
        void reached()
        {
            if (idleOnFinish)
                appearenceController.Idle();
            OnDestinationReached();
        }
    }

    /// <summary>
    /// First waits while WaitBeforeMove is set. Each leg then interpolates localPosition linearly
    /// and ends with its callback. A leg shorter than 0.001 is not interpolated, but its callback
    /// still runs.
    /// </summary>
    IEnumerator moveToDestinations(List<DestinationPoint> destinations)
    {
        while (appearenceController.WaitBeforeMove)
        {
            yield return null;
        }
        for (int i = 0; i < destinations.Count; i++)
        {
            var currDest = destinations[i];

            var localFrom = transform.localPosition;
            var localTo = currDest.LocalPosition;
            var distance = (localFrom - localTo).magnitude;
            if (Math.Abs(distance) > 0.001f)
            {
                // The first step is applied in the same frame, without a yield.
                bool firstFrame = true;
                foreach (var t in Easer.LerpToOne(moveSpeed / distance))
                {
                    if (!firstFrame)
                        yield return null;
                    firstFrame = false;
                    // If the two points lose their connection during the crossing leg, Fallback
                    // snaps the walker back and the move ends.
                    if (IsWalkingToBoundary && currPoint.GetConnectingBoundaries(currDestination) == null)
                    {
                        Fallback();
                        yield break;
                    }
                    transform.localPosition = Easer.Ease(EaserEase.Linear, localFrom, localTo, t);
                }
            }

            // With a single leg, index 0 is also the last one, so the WaitAfterMove hold comes
            // before its only callback.
            if (i == destinations.LastIndexOrZero())
            {
                while (appearenceController.WaitAfterMove)
                {
                    yield return null;
                }
            }
            currDest.ReachedCallback.Invoke();
        }
    }

    /// <summary>
    /// LocalPosition is read in the space of whatever parent the walker has when the leg starts.
    /// </summary>
    private class DestinationPoint
    {
        public Vector3 LocalPosition;
        public Action ReachedCallback;
    }

    /// <summary>
    /// The world direction is turned into a rotation local to the parent. The turn is queued to
    /// start once IsWalking is false.
    /// </summary>
    public void LookInDirection(Vector3 direction)
    {
        var lookTo = Quaternion.LookRotation(direction, transform.up);
        var localLookTo = Math3d.WorldRotationToLocal(lookTo, transform.parent);
        Task.WaitForCondition(() => !IsWalking, () => { StartLookToCor(localLookTo); }, stopCurrent:false);
    }

    #region look

    Task lookTask;

    /// <summary>
    /// Target of the running turn, kept so that SetParentNavPoint can express it in a new parent's
    /// space.
    /// </summary>
    private Quaternion destLocalRotation;

    private void StartLookToCor(Quaternion to)
    {
        StartLookToCor(transform.localRotation, to);
    }

    void StartLookToCor(Quaternion from, Quaternion to)
    {
       if (rotationSpeed != 0)
        {
            lookTask.StopIfRunning();
            lookTask = new Task(LookToCor(from, to), stopOnNewCoroutineStart:true);
        }
    }
    IEnumerator LookToCor(Quaternion from, Quaternion to)
    {
        destLocalRotation = to;
        // A turn of under 0.1 degrees is applied at once, without animation.
        if (Quaternion.Angle(from, to) < 0.1f)
        {
            transform.localRotation = to;
            yield break;
        }
        
        foreach (var t in Easer.LerpToOne(rotationSpeed))
        {
            transform.localRotation = Easer.Ease(EaserEase.InOutSine, from, to, t);
            yield return null;
        }
    }
    #endregion // look

    /// <summary>
    /// If a turn is running, the current and target rotations are saved in world space before
    /// reparenting. They are converted into the new parent's space afterwards and the turn
    /// restarts. Otherwise the local-space lerp would continue under the new parent with wrong
    /// world angles.
    /// </summary>
    protected void SetParentNavPoint(NavPoint np)
    {
        var worldRotation = Quaternion.identity;
        var worldDestRotation = Quaternion.identity;
        var lookingNow = lookTask.IsRunning();
        if (lookingNow)
        {
            worldRotation = Math3d.LocalRotationToWorld(transform.localRotation, transform.parent);
            worldDestRotation = Math3d.LocalRotationToWorld(destLocalRotation, transform.parent);
        }
        transform.parent = np.Root;
        if (lookingNow)
        {
            var localRot = Math3d.WorldRotationToLocal(worldRotation, transform.parent);
            destLocalRotation = Math3d.WorldRotationToLocal(worldDestRotation, transform.parent);
            StartLookToCor(localRot, destLocalRotation); 
        }
    }

    /// <summary>
    /// Order matters. After reparenting, the rising compensation is recomputed while currPoint is
    /// still the old point, then negated: a delta of 2 gives -2. StepOn goes to the new point and
    /// Unreserve to the previous one.
    /// </summary>
    protected virtual void StepOntoPoint(NavPoint newPoint, NavBoundary stepOnBoundary, NavBoundary stepOutBoundary)
    {
        SetParentNavPoint(newPoint);
        calcRisingCompensation(-1);
        var prevPoint = currPoint;
        currPoint = newPoint;
        SendWalkEvent(newPoint, WalkEventType.StepOn, stepOnBoundary);
        if (prevPoint != null)
            SendWalkEvent(prevPoint, WalkEventType.Unreserve, stepOutBoundary);
    }

    /// <summary>
    /// Clears the move. Subclasses extend this with their own arrival handling.
    /// </summary>
    protected virtual void OnDestinationReached()
    {
        currDestination = null;
        risingCompensation = 0;
    }

    protected virtual void SendWalkEvent(NavPoint toPoint, WalkEventType eventType, Object parameter)
    {
        toPoint.ReceiveWalkEventExt(this, eventType, parameter);
    }

    protected void SendWalkEvent(List<NavPoint> toPoints, WalkEventType eventType, Object parameter)
    {
        toPoints.ForEachX(p => SendWalkEvent(p, eventType, parameter));
    }

    /// <summary>
    /// Only physical obstacle layers count. Of those, layers in fallbackCollisionMask also cause a
    /// Fallback, and the subclass hook runs for every obstacle.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        var objLayerMask = 1 << other.gameObject.layer;
        if ((Layers.PhysicalObstaclesMask & objLayerMask) == objLayerMask)
        {
            if (fallbackCollisionMask.Contains(objLayerMask))
                Fallback();
            onTriggerEnterInternal();
        }
    }

    protected virtual void onTriggerEnterInternal()
    {
    }

    public virtual void Fallback()
    {
        stopWalking(true);
        SetAtPointInstantly(currPoint, true);
    }

    protected virtual void stopWalking(bool idleAnimation)
    {
        Stop(idleAnimation);
    }

    /// <summary>
    /// Unreserves the destination only during the first leg. On the final leg the walker already
    /// stands on the destination, so it keeps its reservation and currDestination stays set.
    /// </summary>
    public void Stop(bool idleAnimation)
    {
        if (IsWalkingToBoundary)
        {
            if (!currDestination)
            {
                Debug.LogError("IsWalkingToBoundary but currDestination == null");
            }
            else
            {
                SendWalkEvent(currDestination, WalkEventType.Unreserve, null);
                currDestination = null;
            }
        }
        
        movingTask.StopIfRunning();
        if (idleAnimation)
            appearenceController.Idle();
    }

    protected abstract Range getWalkableRange();

    protected abstract WalkerType getWalkerType();

    [SerializeField]
    protected Range walkableAngle;

    /// <summary>
    /// Matches the BoundaryWalkableCheck signature. The angle must lie in walkableAngle and the
    /// boundary's point type must be accepted.
    /// </summary>
    public bool CheckIfBoundaryWalkable(NavBoundary boundary, float connectionAngle)
    {
        return connectionAngle.InRange(walkableAngle) &&
            CheckIfPointTypeWalkable(boundary.PointType);
    }

    /// <summary>
    /// The base accepts every point type.
    /// </summary>
    public virtual bool CheckIfPointTypeWalkable(PointType pointType)
    {
        return true;
    }

    public List<Transform> futurePointsDebug;

    [SerializeField]
    protected float rising;
    /// <summary>
    /// Rising delta between the current point and the destination. It is positive from MoveTo and
    /// negated after stepping onto the new point.
    /// </summary>
    private float risingCompensation;

    /// <summary>
    /// Offsets the model along the direction toward the camera, in walker space. The amount is the
    /// larger of rising and the compensation clamped at zero, or 0 when the current point's
    /// UpdateVisible returns false. With rising 0.3 and compensation 1.2 the model lifts 1.2. The
    /// shadow shows only when the compensation exceeds 0.5 in magnitude: with -1 it sits at offset
    /// -1.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (currPoint && model)
        {
            var rising = currPoint && currPoint.UpdateVisible() 
                       ? Mathf.Max(this.rising, Mathf.Clamp(risingCompensation, 0, float.PositiveInfinity))
                       : 0f;
            var growNormal = transform.InverseTransformDirection(-Camera.main.transform.forward);
            model.localPosition = growNormal * rising;
            if (shadow)
            {
                if (Math.Abs(risingCompensation) > 0.5f)
                {
                    shadow.enabled = true;
                    shadow.transform.localPosition = growNormal * risingCompensation;
                }
                else
                    shadow.enabled = false;
            }
        }
    }

    protected void calcRisingCompensation(int sign = 1)
    {
        risingCompensation = NavPoint.CalcDeltaRising(currPoint, currDestination) * sign;
    }

    /// <summary>
    /// route through nav points
    /// </summary>
    public virtual List<NavPoint> GetFuturePoints()
    {
        // The base route holds only the current destination, and is empty when the walker is idle.
        return IsWalking && currDestination ? new List<NavPoint> { currDestination } : new List<NavPoint>();
    }

    #region locking

    public bool Locked
    {
        get { return lockers.Any(); }
    }

    public bool LockedBy(UnityEngine.Object by)
    {
        return lockers.Contains(by);
    }

    /// <summary>
    /// An unlocked walker accepts any commander, null included.
    /// </summary>
    bool canBeControlledBy(UnityEngine.Object by)
    {
        return (!Locked || LockedBy(by));
    }

    public void LockInput(UnityEngine.Object locker)
    {
        // A second lock by the same object is logged and not added again.
        if (lockers.NotContains(locker))
            lockers.Add(locker);
        else
            Debug.LogError("double lock " + locker.name, locker);
    }

    public void UnlockInput(UnityEngine.Object locker)
    {
        if (lockers.Contains(locker))
            lockers.Remove(locker);
        else
            Debug.LogError("was not locked by " + locker.name, locker);
    }

    #endregion

    protected virtual void OnDrawGizmos()
    {
        // Refreshes the inspector list with the roots of the future points.
        futurePointsDebug = GetFuturePoints().Select(p => p.Root).ToList();
    }

    protected void LogCurrentDest()
    {
        Debug.Log(currDestination == null ? "currDest now NULL" : "currDest now OK", currDestination);
    }
}
