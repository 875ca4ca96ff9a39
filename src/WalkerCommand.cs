/*
 * Commands that act on a Walker, built on the abstract WalkerCommand at the end. The base class
 * caches GameController's walkers on init and resolves a target walker for each run. The
 * subclasses toggle an input lock, turn the walker, push it across a boundary, stop every walker,
 * forward a swipe, teleport it, or walk a Robot to a target. Push and walk lock the walker's input
 * for their duration and release it when done.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Toggles the lock: a run while this command holds the lock releases it.
/// </summary>
public class LockWalker : WalkerCommand {
    protected override bool InstantExecution(object parameter) {
		var target = getTargetWalker(parameter);
		if (target) {
			if (target.LockedBy(this)) {
                target.UnlockInput(this);
			} else {
                target.LockInput(this);
			}
		} else {
			Debug.LogError("no nearest target");
		}
		return true;
	}
}

/// <summary>
/// Turns the resolved walker to face this object's forward. With no walker it only logs.
/// </summary>
public class LookInDirectionCommand : WalkerCommand {
	protected override bool InstantExecution(object parameter) {
		executeOnWalker(w=>w.LookInDirection(transform.forward), parameter);
        return true;
	}
}

/// <summary>
/// Pushes the walker from its current point across pushTo to a linked point, retrying until the
/// walker leaves the point it started on.
/// </summary>
public class PushCommand : WalkerCommand {
    public NavBoundary pushTo;
    public bool waitForPoint;

    /// <summary>
    /// Mirrors walker.IsWalking after each frame of a push move.
    /// </summary>
    public bool walking;

    public bool waitWhileInputLocked;

    protected override System.Collections.IEnumerable ContinuousExecution(object parameter) {
        LogIfDebug("PushCommand started", this);
        Walker walker = getTargetWalker(parameter);
		if (walker == null) {
			logError("walker == null", parameter);
			yield break;
		}
		// A missing point only logs. checkContains then fails, so without waitForPoint the command
		// ends having done nothing.
		if (walker.currPoint == null) {
			logError("walker.currPoint == null", parameter);
		}
        NavPoint currPoint = null;
        // Besides testing, this records the current point. The loop below compares against that
        // point to detect that the push is done.
        Func<bool> checkContains =
            () => {
                currPoint = walker.currPoint;
                return currPoint && Enumerable.Contains(currPoint.Boundaries, pushTo);
            };
        // With waitForPoint it polls until the current point borders pushTo. Otherwise there is a
        // single check.
        while (waitForPoint && !checkContains()) {
            yield return null;
        }
        if (checkContains()) {
            // Input stays locked until the walker leaves the recorded point. That is the only way
            // out of this loop.
            walker.LockInput(this);
            bool stillWalking;
            while (true) {
                // Optionally pauses while global input is off.
                if (waitWhileInputLocked) {
                    while (!GameController.inputEnabled) {
                        yield return null;
                    }
                }
                var nps = pushTo.GetLinkedPoints(new BoundaryWalkableCheck(walker.CheckIfBoundaryWalkable), true);
                // True when MoveTo accepts one of pushTo's walkable linked points.
                if (nps.Any((Predicate<NavPoint>)(np => walker.MoveTo(np, true, this)))) {
                    do {
                        yield return null;
                        // A new current point means the push is done. Otherwise the loop waits
                        // while the walker is still walking, and if it stops on the same point
                        // another move is tried.
                        if (walker.currPoint != currPoint) {
                            walker.UnlockInput(this);
                            LogIfDebug("PushCommand finished", this);
                            yield break;
                        }
                        walking = stillWalking = walker.IsWalking;
                    } while (stillWalking);
                }
                // A yield between attempts keeps a failed push from spinning within one frame.
                yield return null;
            }
        }
    }

    private void logError(string msg, object param) {
		var paramString = "[NULL]";
		var component = param as Component;
		// Only a Component parameter is described by its hierarchy. Anything else prints as
		// [NULL].
		if (component) {
			paramString = component.transform.LogHierarchy();
		}
		Debug.LogError("Push command error: " + msg + "; " + Utils.LoadedSceneName() + "; " + transform.LogHierarchy() + "; parameter: " + paramString);
	}
}
/// <summary>
/// Stops every cached walker, ignoring targetWalker and the parameter.
/// </summary>
public class StopCommand : WalkerCommand {
	protected override bool InstantExecution(object parameter) {
		walkers.ForEachX(w=>w.Stop(true));
		return true;
	}
}


/// <summary>
/// Forwards this object's forward direction to PanStarted on the receiver, which is cast to
/// ISwipeReceiver once in Awake.
/// </summary>
public class SwipeCommand : WalkerCommand {
    public MonoBehaviour SwipeReceiver;

    private ISwipeReceiver swipeReceiver;

    public void Awake() {
        swipeReceiver = SwipeReceiver as ISwipeReceiver;
    }

    protected override bool InstantExecution(object parameter) {
        swipeReceiver.PanStarted(transform.forward);
        return true;
    }
}

class TeleportCommand : WalkerCommand {
    [SerializeField]
    private Transform Target;
    
    protected override bool InstantExecution(object parameter) {
        // Without a Target nothing happens, though the run still returns true.
        if (Target) {
            var target = getTargetWalker(parameter);
            if (target) {
                target.SetAtPointInstantly(Target);
            } else {
                Debug.LogError("no target walker", this);
            }
        }
        return true;
    }
}


/// <summary>
/// Sends a Robot to Target and keeps its input locked until it arrives.
/// </summary>
public class WalkCommand : WalkerCommand {
	public Transform Target;

	protected override void InitInternal() {
		base.InitInternal();
		// A missing target is only logged here.
		if (!Target) {
			Debug.LogError("no target!", this);
		}
	}

	protected override System.Collections.IEnumerable ContinuousExecution(object parameter) {
		var robot = getTargetWalker(parameter) as Robot;
		if (robot) {
			robot.WalkTo(Target);
			robot.LockInput(this);
			// Arrival means the current point's transform is Target or one of its descendants.
			while (!robot.currPoint.transform.IsChildOf(Target)) {
				yield return null;
			}
			robot.UnlockInput(this);
		} else {
			Debug.LogError("no robot found!");
		}
	}
}

/// <summary>
/// Base for walker commands. It resolves the walker that each run acts on.
/// </summary>
public abstract class WalkerCommand : ScriptableEvent {
	public Walker targetWalker;
    protected Walker[] walkers;

    protected override void InitInternal() {
        // The walker list is taken once, at initialization, from GameController.Instance.
        walkers = GameController.Instance.Walkers;
		base.InitInternal();
    }

	/// <summary>
	/// Resolution order: targetWalker, then the parameter if it is a Walker, then the first child
	/// Walker for which IsNot&lt;Cassette&gt;() holds, then the nearest Robot among the cached
	/// walkers. Null is returned when all of these fail.
	/// </summary>
	protected Walker getTargetWalker(object parameter) {
		if (targetWalker) {
			return targetWalker;
		}
		Walker walker = parameter as Walker;
		if (!walker) {
			walker = GetComponentsInChildren<Walker>().FirstOrDefaultX(w => w.IsNot<Cassette>());
		}
		if (!walker) {
			// Robots are ordered by straight-line distance to this object. A Robot 2 units away
			// wins over one 5 units away.
			walker = walkers.OfType<Robot>().OrderBy(w => (w.transform.position - transform.position).magnitude).FirstOrDefault();
		};
		return walker;
	}

	/// <summary>
	/// Runs the action on the resolved walker, or logs "no walker" when none is found.
	/// </summary>
	protected void executeOnWalker(System.Action<Walker> action, object parameter) {
		var target = getTargetWalker(parameter);
		if (target) {
            action.Invoke(target);
		} else {
			this.Log("no walker");
		}
	}
}
