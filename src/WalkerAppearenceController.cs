/*
 * Turns walker movement into Animator integer states, movement speed and shadow ladder flags.
 * Walker calls SetMovementState at the start of a move and Idle when it stands. The State setter
 * ignores repeated values, starts or stops the idle loop, and on grabbing or releasing a ladder
 * raises WaitBeforeMove or WaitAfterMove for grabLadderTime, which Walker's movement coroutine
 * polls. With no animator the constructor leaves the controller uninitialised, and state changes
 * are dropped.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[Serializable]
public class WalkerAppearenceController
{
    /// <summary>
    /// Polled by Walker before the first leg starts.
    /// </summary>
    public bool WaitBeforeMove;

    /// <summary>
    /// Polled by Walker before the last leg's callback.
    /// </summary>
    public bool WaitAfterMove;
    
    MovementState _movementState = MovementState.None;
    
    bool inited;
    Walker walker;
    Animator animator;
    /// <summary>
    /// Captured once, so ladder moves do not compound: 10 becomes 5 on a ladder and returns to 10
    /// afterwards.
    /// </summary>
    float initialWalkerSpeed;
    
    static readonly int MovementStateHash = Animator.StringToHash("state");
    static readonly int LadderStateHash = Animator.StringToHash("ladder");
    
    static readonly PointType[] hideShadowPoints = new PointType[] 
    {
        PointType.Ladder,
        PointType.Door,
    };

    static readonly PointType[] regulars = new PointType[]
    {
        PointType.Regular,
        PointType.Door
    };
    
    /// <summary>
    /// Skip(2) in idleCor drops Idle and LookAround, so look-arounds come only from the last three
    /// states.
    /// </summary>
    readonly MovementState[] idleStates = {
        MovementState.Idle, 
        MovementState.LookAround, 
        MovementState.LookAround1, 
        MovementState.LookAround2, 
        MovementState.LookAround3, 
    };

    bool onLadder;
    MovementState State
    {
        set
        {
            if (_movementState != value)
            {
                if (!inited)
                    return;

                // Entering any idle state starts the idle loop if it is not already running. Any
                // other state stops it.
                if (idleStates.Contains(value))
                {
                    if (!idleTask.IsRunning())
                        idleTask = new Task(idleCor(), stopOnNewCoroutineStart: true);
                }
                else idleTask.StopIfRunning();
                
                if (value == MovementState.ReleaseLadder)
                    doDelay(true);
                else if (value == MovementState.GrabLadder)
                    doDelay(false);
                
                _movementState = value;
                animator.SetInteger(MovementStateHash, (int)value);
            }
        }
    }

    private Animator[] shadowAnimators;

    public WalkerAppearenceController(Walker walker)
    {
        if (walker.animator == null)
            return;
        this.walker = walker;
        initialWalkerSpeed = walker.moveSpeed;
        animator = walker.animator;
        shadowAnimators = walker.shadows.Select(s => s.GetComponent<Animator>()).ToArray(); ;
        inited = true;
    }
    
    public void SetMovementState(NavPoint from, NavPoint to)
    {
        if (!walker)
            return;
        
        var fromType = from.PointType;
        
        var toType = to.PointType;
        onLadder = toType == PointType.Ladder;
        // The shadow animators' ladder flag is true when the target is a ladder or a door.
        shadowAnimators.ForEachX(a => a.SetBool(LadderStateHash, hideShadowPoints.Contains(toType)));
        var newDestSpeed = fromType == PointType.Ladder || toType == PointType.Ladder
            ? initialWalkerSpeed*walker.ladderSpeedMultiplier
            : initialWalkerSpeed;
        walker.moveSpeed = newDestSpeed;
        // Animator speed scales with the move speed relative to GameController's
        // walkerUnitSpeedForDebug.
        animator.speed = newDestSpeed / Singleton<GameController>.Instance.walkerUnitSpeedForDebug;
        
        if (toType == PointType.Stairs)
        {
            var throughBoundaries = to.GetConnectingBoundaries(from);
            if (throughBoundaries != null)
            {
                // A plane through the stairs point along its character normal. The side the first
                // connecting boundary lies on picks one of two stairs states. With no connection,
                // StairsDown is used.
                var plane = new Plane(to.CharacterNormal, to.Position);
                State = plane.GetSide(throughBoundaries[0].Position) 
                    ? MovementState.StairsDown 
                    : MovementState.StairsDown1;
            }
            else
            {
                State = MovementState.StairsDown;
            }
        }
        else
        {
            // The sign of the signed angle picks the right or left variant of the ladder
            // transitions.
            var angle = INavigationPointX.AngleSigned(@from, to);
            var toRight = angle > 0;        
            if (isRegular(fromType) && toType == PointType.Ladder)
            {
                State = toRight ? MovementState.GoToLadderFR : MovementState.GoToLadderFL;
            }
            else if (fromType == PointType.Ladder && isRegular(toType))
            {
                State = toRight ? MovementState.OffLadderR : MovementState.OffLadderL;
            }
            else
            {
                State = onLadder ? MovementState.WalkOnLadder : MovementState.Walk;
            }
        }
    }
    
    bool isRegular(PointType pointType)
    {
        return regulars.Contains(pointType);
    }

    /// <summary>
    /// Raises the chosen flag and lowers it again after grabLadderTime.
    /// </summary>
    private void doDelay(bool beforeMove)
    {
        Action<bool> setWait = wait =>
        {
            if (beforeMove)
                WaitBeforeMove = wait;
            else
                WaitAfterMove = wait;
        };
        
        setWait(true);
        Task.DoDelayed(walker.grabLadderTime, () =>
        {
            setWait(false);
        });
    }
    
    Task idleTask;

    public void Idle()
    {
        State = onLadder ? MovementState.IdleLadder : MovementState.Idle;
    }

    /// <summary>
    /// Loops forever: Idle, a random wait, a random look-around, then waiting for that animation to
    /// finish. Setting Idle from here does not start a second loop, because this task is already
    /// running.
    /// </summary>
    IEnumerator idleCor()
    {
        while (true)
        {
            State = MovementState.Idle;

            yield return new WaitForSeconds(walker.lookAroundDelay.Random());
            State = Utils.RandomElement(idleStates.Skip(2).ToArray());

            foreach (var curr in animator.WaitForAnimation())
                yield return curr;
        }
    }

    /// <summary>
    /// Plays the left or right shrug, then switches to the plain Shrug state after the animation.
    /// </summary>
    public void Shrug(bool left)
    {
        new Task(shrugCor(left), stopOnNewCoroutineStart: true);
    }

    IEnumerator shrugCor(bool left)
    {
        State = left ? MovementState.ShrugLeft : MovementState.ShrugRight;
        foreach (var curr in animator.WaitForAnimation())
            yield return curr;
        State = MovementState.Shrug;
    }
}
