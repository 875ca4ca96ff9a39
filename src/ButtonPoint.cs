/*
 * Turns walk events on this piece into its scriptable events. A step on fires the step-on events
 * while a walker is here, an unreserve fires the step-out events once none remains, and a reserve
 * always fires the reserve events. Each list can be narrowed by a filter of boundaries that the
 * event's parameter must be in.
 */
using UnityEngine;
using System.Linq;
using System;

internal class ButtonPoint : WorldPiece
{
    [SerializeField]
    ScriptableEvent[] StepOnEvents = new ScriptableEvent[0], StepOutEvents = new ScriptableEvent[0], ReserveEvents = new ScriptableEvent[0];
    [SerializeField]
    NavBoundary[] StepOnFilter = new NavBoundary[0], StepOutFilter = new NavBoundary[0], ReserveFilter = new NavBoundary[0];

    /// <summary>
    /// Every WalkerType value, read once and shared by all instances; the piece counts as occupied
    /// when ContainsWalker holds for at least one of them.
    /// </summary>
    static readonly WalkerType[] allWalkerTypes = Utils.GetValuesFromEnum<WalkerType>();
    public override void ReceiveWalkEvent(Walker walker, WalkEventType eventType, UnityEngine.Object parameter)
    {
        base.ReceiveWalkEvent(walker, eventType, parameter);
        bool occupied = allWalkerTypes.Any(ContainsWalker);
        NavBoundary[] filter;
        ScriptableEvent[] execs;
        bool condition = true;
        if (eventType == WalkEventType.StepOn)
        {
            condition = occupied;
            filter = StepOnFilter;
            execs = StepOnEvents;
        }
        else if (eventType == WalkEventType.Unreserve)
        {
            // The step-out events hang on Unreserve, and fire only once the last walker has left.
            condition = !occupied;
            filter = StepOutFilter;
            execs = StepOutEvents;
        }
        else if (eventType == WalkEventType.Reserve)
        {
            filter = ReserveFilter;
            execs = ReserveEvents;
        }
        else
            return;
        if (condition)
        {
            // An empty filter lets any parameter through; otherwise the parameter must be one of
            // the listed boundaries.
            if (filter.Length == 0 || filter.Contains(parameter))
            {
                execs.ForEachX(e => e.Execute(0, walker, this));
            }
        }
    }
}
