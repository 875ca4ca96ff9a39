/*
 * Node of the walk-event tree that groups nav points and nested world pieces. InitWorldPiece runs
 * once, creating Childs and walking the transform tree. It stops at nested WorldPieces and
 * registers itself as walk-event parent of what it finds. BeginChange and EndChange cascade
 * through IChangeable children: the first breaks the connections of direct nav points and the
 * second tells GameController the world change is over.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Linq;
using Action = System.Action;
using Debug = UnityEngine.Debug;

[System.Serializable]
public class WorldPiece : MonoBehaviour, IMonoBehaviour, IWalkEventsReceiver, IChangeable, IWorldPiece
{
    [HideInInspector]
    bool _inited;
    public event Action OnReceiveWalkEvent;

    public void InitWorldPiece()
    {
        // Initialising twice would replace Childs and lose registered children, so a second call
        // only logs.
        if (_inited)
        {
            Debug.LogError("already inited", this);
            return;
        }

        _inited = true;
        Childs = new List<IWalkEventsReceiver>();
        InitNavPointsRecursively(transform);

    }

    private void InitNavPointsRecursively(Transform startFrom)
    {
        NavPoint np = startFrom.GetComponent<NavPoint>();
        if (np != null)
        {
            np.SetWalkEventParent(this);
        }
        // Recursion descends only through plain transforms; a nested WorldPiece is handed this
        // piece as parent and its own subtree is left to it.
        foreach (Transform child in startFrom.Childs(false, false))
        {
            WorldPiece childWP = child.ComponentOfType<WorldPiece>();
            if (childWP != null)
            {
                Movable movable = childWP as Movable;
                // A Movable that already lists this piece among its subscribers is not given this
                // piece as parent.
                if (movable == null || !movable.subscribers.Contains(this))
                {
                    childWP.SetWalkEventParent(this);
                }
            }
            else
            {
                InitNavPointsRecursively(child);
            }
        }
    }

    public List<NavPoint> GetDirectNavPoints()
    {
        return Childs.OfType<NavPoint>().ToList();
    }

    /// <summary>
    /// Lazily yields nav points depth-first, including those inside nested world pieces.
    /// </summary>
    public IEnumerable<NavPoint> GetNavPointsInChildren()
    {
        foreach (var child in Childs)
        {
            NavPoint np = child as NavPoint;
            if (np)
            {
                yield return np;
            }
            WorldPiece wp = child as WorldPiece;
            if (wp)
            {
                foreach (NavPoint navPoint in wp.GetNavPointsInChildren())
                {
                    yield return navPoint;
                }
            }
        }
    }

    public IWalkEventsReceiver Parent
    {
        get;
        set;
    }
    public List<IWalkEventsReceiver> Childs {
        get; 
        set;
    }

    public virtual void BeginChange()
    {
        GameController gameController = GameController.Instance;
        if (Childs != null)
        {
            // Only direct nav points lose their connections here; nested pieces handle theirs in
            // their own BeginChange.
            gameController.ConnectionsGenerator.BreakConnections(Childs.OfType<NavPoint>().ToList());
            Childs.OfType<IChangeable>().ForEach(ch =>
                                                     {
                                                         ch.BeginChange();

                                                     });
        }
        else
        {
            Debug.LogError("childs are null " + name, this);
        }

        // Called even when Childs is null.
        gameController.BeginWorldChange();

    }

    public virtual void EndChange()
    {
        endChange_internal();
    }

    /// <summary>
    /// Childs must already be set by InitWorldPiece; unlike BeginChange there is no null check.
    /// </summary>
    protected void endChange_internal()
    {
        Childs.OfType<IChangeable>().ForEach(ch =>
                                                 {
                                                     ch.EndChange();
                                                 });
        GameController.Instance.EndWorldChange();
    }

    public virtual bool ContainsWalker(WalkerType walkerType)
    {
        return this.ContainsWalkerExt(walkerType);
    }

    public virtual void ReceiveWalkEvent(Walker walker, WalkEventType eventType, UnityEngine.Object parameter)
    {
        if (OnReceiveWalkEvent != null)
        {
            OnReceiveWalkEvent();
        }
    }
}
