/*
 * Breadth-first path search over NavPoints linked by boundaries, expanding in shells of equal step
 * count from the start. Space maps each discovered point to its step count, predecessor and a
 * closed flag. It is cleared at each FindPath call and stays readable afterwards. The path is
 * rebuilt by following predecessors back from the goal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinder
{
    public delegate float GetWeightFunc(NavPoint fleck1, NavPoint fleck2);

    /// <summary>
    /// When false, the start point, whose Source is null, is left out of the returned path.
    /// </summary>
    public bool AddFirstPointToPath;

    /// <summary>
    /// Passed to every sibling query, so it decides which links may be crossed.
    /// </summary>
    private readonly BoundaryWalkableCheck checkIfPointWalkable;

    public Pathfinder(BoundaryWalkableCheck CheckIfPointWalkable)
    {
        this.checkIfPointWalkable = CheckIfPointWalkable;
        Space = new Dictionary<NavPoint, FleckInfo>();
    }

    public Dictionary<NavPoint, FleckInfo> Space { get; protected set; }

    private bool getPath(NavPoint destination, out List<NavPoint> result)
    {
        result = new List<NavPoint>();
        NavPoint currentNavPoint = destination;
        if (Space.ContainsKey(currentNavPoint))
        {
            // E.g. A to B to C: C points to B, B to A, A to null, collected as C, B and reversed
            // to B, C, or A, B, C with the flag set.
            do
            {
                FleckInfo fleckInfo = Space[currentNavPoint];
                if (fleckInfo.Source != null || AddFirstPointToPath)
                {
                    result.Add(currentNavPoint);
                }
                currentNavPoint = fleckInfo.Source;
            } while (currentNavPoint != null);
        }
        else
        {
            return false;
        }
        result.Reverse();
        return true;
    }

    /// <summary>
    /// Gets list of nav points.
    /// </summary>
    public bool FindPath(NavPoint start, NavPoint goal, out List<NavPoint> result)
    {
        var currentShell = new List<NavPoint>(); // contain actual fleck
        var nextShell = new List<NavPoint>();
        Space.Clear();

        currentShell.Add(start);
        Space.Add(start, new FleckInfo(0, null));
        int shellIndex = 0;
        // Each pass expands one shell; points in nextShell are one step further than those in
        // currentShell.
        while (currentShell.Count > 0)
        {
            for (int i = 0; i < currentShell.Count; i++)
            {
                NavPoint currentNavPoint = currentShell[i];
                FleckInfo inf = Space[currentNavPoint];

                // A point can be queued more than once; the closed flag stops it being expanded
                // again.
                if (!inf.Closed)
                {
                    // false reuses cached links unless a boundary's world state is stale.
                    List<NavPoint> siblings = currentNavPoint.GetSiblings(checkIfPointWalkable, false);

                    for (int j = 0; j < siblings.Count; j++)
                    {
                        NavPoint siblingNavPoint = siblings[j];
                        if (!siblingNavPoint)
                        {
                            continue;
                        }

                        // Every step costs 1, so the first time a point is reached is already its
                        // shortest distance and the later update rarely applies.
                        float weight = inf.Weight + 1;

                        FleckInfo siblingInfo;
                        if (Space.ContainsKey(siblingNavPoint))
                        {
                            siblingInfo = Space[siblingNavPoint];
                            if (weight < siblingInfo.Weight)
                            {
                                siblingInfo.Weight = weight;
                                siblingInfo.Source = currentNavPoint;
                            }
                        }
                        else
                        {
                            siblingInfo = new FleckInfo(weight, currentNavPoint);
                            Space.Add(siblingNavPoint, siblingInfo);
                        }

                        if (!siblingInfo.Closed)
                        {
                            nextShell.Add(siblingNavPoint);
                        }
                        // Returns as soon as the goal is discovered, before the rest of the shell
                        // is expanded.
                        if (siblingNavPoint == goal)
                        {
                            return getPath(goal, out result);
                        }
                    }

                    inf.Closed = true;
                }
            }
            currentShell = nextShell;
            nextShell = new List<NavPoint>();
            shellIndex++;
        }
        // The shells ran out without reaching the goal.
        result = null;
        return false;
    }

    public class FleckInfo
    {
        public bool Closed;
        public NavPoint Source;
        public float Weight;

        public FleckInfo(float weight, NavPoint source)
        {
            this.Weight = weight;
            this.Source = source;
            Closed = false;
        }
    }
}
