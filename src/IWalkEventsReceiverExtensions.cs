/*
 * Keeps a tree of walk-event receivers and passes walk events up it. A child's Parent and its
 * parent's Childs list are changed together by SetWalkEventParent. An event is handled by the
 * receiver, then by its parent, and so on up to the root. Whether a walker of a given type is
 * anywhere under a receiver is answered from GameController's walker list.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public static class IWalkEventsReceiverExtensions
{
    /// <summary>
    /// Sets only the child's side; callers keep Childs in step.
    /// </summary>
    static void SetParent(this IWalkEventsReceiver walkEventsReceiver, IWalkEventsReceiver newParent)
    {
        walkEventsReceiver.Parent = newParent;
    }

    /// <summary>
    /// Removes the receiver from its current parent's Childs and clears Parent; a missing list or
    /// failed removal is logged, yet Parent is still cleared.
    /// </summary>
    static void ClearParent(this IWalkEventsReceiver walkEventsReceiver, IWalkEventsReceiver oldParent = null)
    {
        IWalkEventsReceiver wer_parent = walkEventsReceiver.Parent;

        if (wer_parent != null)
        {
            List<IWalkEventsReceiver> childs = wer_parent.Childs;
            if (childs == null || !childs.Remove(walkEventsReceiver))
                Debug.LogError("childs removal failed");
            walkEventsReceiver.SetParent(null);
        }
    }

    /// <summary>
    /// No-op when the parent is unchanged; otherwise detaches from the old parent first and creates
    /// the new parent's Childs list on demand. A null newParent only detaches.
    /// </summary>
    public static void SetWalkEventParent(this IWalkEventsReceiver walkEventsReceiver, IWalkEventsReceiver newParent)
    {
        IWalkEventsReceiver wer_parent = walkEventsReceiver.Parent;
        if (wer_parent == newParent)
            return;
        if (wer_parent != null)
        {
            walkEventsReceiver.ClearParent();
        }
        if (newParent == null)
            return;
        walkEventsReceiver.SetParent(newParent);
        if (newParent.Childs == null)
        {
            newParent.Childs = new List<IWalkEventsReceiver>();
        }
        newParent.Childs.Add(walkEventsReceiver);
    }

    /// <summary>
    /// Handles the event here, then recurses upward, so ancestors get it from the nearest to the
    /// root.
    /// </summary>
    public static void ReceiveWalkEventExt(this IWalkEventsReceiver eventsReceiver, Walker walker, WalkEventType eventType, 
        UnityEngine.Object parameter)
    {
        eventsReceiver.ReceiveWalkEvent(walker, eventType, parameter);
        eventsReceiver.TransferWalkEventToParent(walker, eventType, parameter);
    }

    public static void TransferWalkEventToParent(this IWalkEventsReceiver eventsReceiver, Walker walker,
        WalkEventType eventType, UnityEngine.Object parameter)
    {
        IWalkEventsReceiver eventsReceiverParent = eventsReceiver.Parent;
        
        if (eventsReceiverParent != null)
        {
            ReceiveWalkEventExt(eventsReceiverParent, walker, eventType, parameter);
        }
    }

    #region other extensions or hacks
    /// <summary>
    /// True when some walker of that type has this receiver as parent at any depth. Logs an error
    /// and returns false without a GameController.
    /// </summary>
    public static bool ContainsWalkerExt(this IWalkEventsReceiver eventsReceiver, WalkerType walkerType)
    {
        GameController gc = Singleton<GameController>.Instance;
        if (gc)
        {
            return gc.Walkers.Any(w => w.WalkerType == walkerType && w.IsChildOf(eventsReceiver));
        }
        else
        {
            Debug.LogError("gc == null");
        }
        return false;
    }

    /// <summary>
    /// Walks the Parent chain: true when of is found at any depth, false at the root; a receiver is
    /// not its own child.
    /// </summary>
    public static bool IsChildOf(this IWalkEventsReceiver eventsReceiver, IWalkEventsReceiver of)
    {
        if (eventsReceiver != null)
        {
            IWalkEventsReceiver parent = eventsReceiver.Parent;
            if (parent != null)
            {
                return parent == of || IsChildOf(parent, of);
            }
        }
        else
        {
            Debug.LogError("eventsReceiver == null");
        }
        return false;
    }

    /// <summary>
    /// Null when there is no parent or it is not a MonoBehaviour.
    /// </summary>
    public static MonoBehaviour ParentAsMB(this IWalkEventsReceiver eventsReceiver)
    {
        return eventsReceiver.Parent as MonoBehaviour;
    }
    #endregion
}
