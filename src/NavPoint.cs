/*
 * A walkable tile made of NavBoundary edges, whose links to other tiles form the graph that
 * Pathfinder searches. Init hands the tile to each boundary. GetSiblings refreshes visibility,
 * then collects linked tiles through walkable boundaries. Walk events reserve the tile for one
 * walker at a time. Static helpers compare two tiles' connecting boundaries for height and angle,
 * and find tiles under colliders. NavPointX adds an achievement when a walk event names its target
 * boundary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NavPoint : MonoBehaviour, IMonoBehaviour, IWalkEventsReceiver, INavigationPoint, IDebuggable
{
    /// <summary>
    /// Entries may be null; most loops skip them.
    /// </summary>
    public NavBoundary[] Boundaries;
    /// <summary>
    /// Marks a tile whose boundaries are walkable only while the tile is not visible.
    /// </summary>
    public bool InvisiblePoint;

    [SerializeField] public PointType _pointType;
    [SerializeField] public float Rising;

    /// <summary>
    /// Set by a Reserve event and cleared by a matching Unreserve; a later Reserve overwrites an
    /// earlier walker.
    /// </summary>
    public Walker CurrentWalker;

    public bool debug;
    public bool visible;

    bool IWalkEventsReceiver.ContainsWalker(WalkerType walkerType)
    {
        return CurrentWalker && CurrentWalker.WalkerType == walkerType;
    }

    public Vector3 Normal { get { return transform.up; } }

    public Vector3 Position {
        get { return transform.position; }
    }

    public Transform Root
    {
        // The root is the grandparent transform, so a NavPoint must sit two levels below the
        // transform its positions are relative to.
        get { return transform.parent.parent; }
    }

    public Vector3 CharacterNormal
    {
        get
        {
            if (PointType == PointType.Stairs)
            {
                // For stairs the character leans halfway between right and up, e.g. right (1,0,0)
                // and up (0,1,0) give about (0.707,0.707,0).
                return (transform.right + transform.up).normalized;
            }
            if (PointType == PointType.Ladder)
            {
                return transform.forward;
            }
            return Normal;
        }
    }

    public bool FreeFromWalkers { get { return CurrentWalker == null; } }

    public IWalkEventsReceiver Parent
    {
        get; set;
    }
    /// <summary>
    /// A NavPoint is a leaf of the walk-event tree, so it reports no children and logs an error
    /// when one is assigned.
    /// </summary>
    public List<IWalkEventsReceiver> Childs {
        get { return null; }
        set { Debug.LogError("np set childs!"); } 
    }

    public PointType PointType
    {
        get { return _pointType; }
    }

    public void Init()
    {
        foreach (NavBoundary boundary in Boundaries)
        {
            if (boundary != null) 
            {
                boundary.Init(this);
            }
        }
    }

	/// <summary>
    /// Delete connections 
    /// </summary>
    public void BreakConnections()
    {
        // Like Init, this loop skips null entries in Boundaries.
        for (int i = 0; i < Boundaries.Length; i++)
        {
            if (Boundaries[i]) Boundaries[i].Clear();
        }

    }

    /// <summary>
    /// UpdateVisible runs first because an invisible tile changes its boundaries' Walkable flags; a
    /// tile linked through two boundaries appears twice.
    /// </summary>
    public List<NavPoint> GetSiblings(BoundaryWalkableCheck CheckIfPointWalkable, bool rebuildConnection)
    {
        var siblings = new List<NavPoint>();
        UpdateVisible();
        foreach (NavBoundary boundary in Boundaries)
        {
            if (boundary != null && boundary.Walkable)
            {
                List<NavPoint> linkedPoints = boundary.GetLinkedPoints(CheckIfPointWalkable, rebuildConnection);
                if (linkedPoints != null)
                {
                    foreach (NavPoint item in linkedPoints)
                    {
                        if (item != null)
                        {
                            siblings.Add(item);
                        }
                    }
                }
            }
        }

        return siblings;
    }

    /// <summary>
    /// Returns rising differences; 
    /// (-) if first is higher point.
    /// </summary>
    public static float CalcDeltaRising(NavPoint first, NavPoint second)
    {
        
        // A missing tile or tiles without a link give 0.
        if (!first || !second)
        {
            return 0;
        }
        NavBoundary[] connectors = first.GetConnectingBoundaries(second);

        if (connectors != null)
        {
            Vector3 relatedPoint1 = connectors[0].Position;
            Vector3 relatedPoint2 = connectors[1].Position;
            // h is the distance between the two joining boundary positions; the sign comes from
            // which boundary's camera ray origin is nearer, e.g. first nearer gives -h.
            float h = Vector3.Distance(relatedPoint1, relatedPoint2);
            Camera cam = Camera.main;
            Ray ray1 = cam.WorldPointToRay(relatedPoint1);
            Ray ray2 = cam.WorldPointToRay(relatedPoint2);

            bool firstIsHigher = (ray1.origin - relatedPoint1).sqrMagnitude < (ray2.origin - relatedPoint2).sqrMagnitude;
            return firstIsHigher ? -h : h;
        }

        return 0;
    }

    /// <summary>
    /// Public entry point that forwards to checkCompatibility with the same arguments.
    /// </summary>
    public static bool CheckCompatibility(NavBoundary first, NavBoundary second, ref float connectionAngle, bool useNormals = false)
    {
        return checkCompatibility(first, second, ref connectionAngle, useNormals);
    }
    public static bool checkCompatibility(NavBoundary first, NavBoundary second, ref float connectionAngle, bool useNormals = false)
    {
        Vector3 n = first.Normal + second.Normal;
        Vector3 from = first.FromCenterToBoundaryDir + second.FromCenterToBoundaryDir;

        // Normals that nearly cancel, e.g. (0,1,0) and (0,-1,0), face opposite ways and cannot
        // connect.
        if (n.magnitude < 0.1f)
        {
            return false;
        }


        // Projects the summed normals onto the summed outward edge directions; its sign chooses
        // the sign of the angle.
        float dot = Vector3.Dot(n, from);
        float angle;
        if (useNormals)
        {
            angle = Vector3.Angle(first.Normal, second.Normal);
        }
        else
        {
            angle = Vector3.Angle(first.CharacterNormal, second.CharacterNormal);
        }

        // A bend of more than one degree is rejected when that projection is near zero; flat joins
        // of one degree or less always pass.
        if (angle > 1f && Mathf.Abs(dot) < 0.01F)
        {
            return false;
        }

        // E.g. a 90 degree bend with a negative dot stores 90, with a positive dot stores -90.
        connectionAngle = dot < 0 ? angle : -angle;
        return true;
    }


    public NavPoint GetNavPointInDirection(Vector3 direction, BoundaryWalkableCheck walkableCheck)
    {
        NavBoundary boundary = GetBoundaryByDirection(direction);
        if (boundary)
        {
            // Links for the chosen boundary are rebuilt before reading, and the first accepted
            // linked tile is returned.
            List<NavPoint> navPoints = boundary.GetLinkedPoints(walkableCheck, true);
            if (navPoints != null)
            {
                return navPoints.FirstOrDefault();
            }
        }
        return null;
    }

    public NavBoundary GetBoundaryByDirection(Vector3 direction)
    {
        // Starting at 0 keeps only boundaries with a positive projection, so a direction pointing
        // away from every edge returns null; e.g. edges toward (1,0,0) and (0,0,1) with direction
        // (1,0,0.2) score 1 and 0.2 and pick the first.
        float maxDot = 0;
        NavBoundary closestBoundary = null;
        foreach (NavBoundary b in Boundaries)
        {
            if (b)
            {
                float dot = Vector3.Dot(b.FromCenterToBoundaryDir, direction);
                if (dot > maxDot)
                {
                    maxDot = dot;
                    closestBoundary = b;
                }
            }
        }
        return closestBoundary;
    }

    /// <summary>
    /// To override.
    /// </summary>
	public virtual void ReceiveWalkEvent(Walker walker, WalkEventType eventType, UnityEngine.Object parameter)
    {
        if (eventType == WalkEventType.Reserve)
        {
            CurrentWalker = walker;
        }
        else if (eventType == WalkEventType.Unreserve && CurrentWalker == walker)
        {
            CurrentWalker = null;
        }

    }

    public NavBoundary[] GetConnectingBoundaries(NavPoint point)
    {
        // The sibling query rebuilds every walkable boundary's links, so the scan below sees
        // current links.
        List<NavPoint> points = GetSiblings(null, true);
        if (this == point)
        {
            return null;
        }

        foreach (var boundary in Boundaries)
        {
            if (!boundary) continue;
            foreach (var link in boundary.links)
            {
                var otherBoundary = link.GetOtherBoundary(boundary);
                if (otherBoundary != null)
                {
                    if (otherBoundary.ParentNavPoint == point)
                    {
                        // Returns this tile's boundary first, then the other tile's, for the first
                        // link found.
                        return new NavBoundary[] { boundary, otherBoundary };
                    }
                }
            }   
        }

        return null;
    }

    public bool HasStaticConnections()
    {
        return Boundaries.Any(boundary => boundary && boundary.staticConnection);
    }

    public bool UpdateVisible()
    {
        // Stops at the first visible boundary, so later boundaries keep their previous cached
        // visibility.
        for (int i = 0; i < Boundaries.Length; i++)
        {
            if (Boundaries[i] && Boundaries[i].Visible())
            {
                return Visible = true;
            }
        }
        return Visible = false;
    }

    private bool Visible
    {
        set
        {
            visible = value;
            if (InvisiblePoint)
            {
                for (int i = 0; i < Boundaries.Length; i++)
                {
                    // An invisible tile turns its edges off while seen and back on while hidden.
                    if (Boundaries[i]) Boundaries[i].Walkable = !value;
                }
            }

        }
    }

    public static List<NavPoint> GetNavPoints(Collider coll)
    {
        if (coll)
        {
            return coll.GetComponentsInDirectChilds<NavPoint>();
        }

        // A null collider gives an empty list, never null.
        Debug.LogError("collider is null", coll);
        return new List<NavPoint>();
    }

    public static List<NavPoint> GetNavPoints(Transform from)
    {
        Collider coll = GetCollider(from);

        if (!coll)
        {
            // Falls back to the first child on the NavPoints layer that has a collider; when none
            // is found this overload returns null, unlike the collider overload.
            foreach (Transform child in from.Childs(true, false))
            {
                if (child.gameObject.layer == Layers.NavPoints)
                {
                    coll = child.GetComponent<Collider>();
                    if (coll)
                    {
                        break;
                    }
                }
            }
        }
        if (coll)
        {
            return GetNavPoints(coll);
        }

        return null;
    }

    private static Collider GetCollider(Transform t)
    {
        return t.gameObject.layer == Layers.NavPoints ? t.GetComponent<Collider>() : null;
    }

    public IEnumerable<NavBoundary> GetBoundariesClockwise(NavBoundary startAfterBoundary = null)
    {
        int count = Boundaries.Length;
        // -1 makes the sequence start at index 0 when no boundary is given.
        int startAfter = -1;
        if (startAfterBoundary != null)
        {
            startAfter = 0;
            while (startAfter < count)
            {
                if (Boundaries[startAfter] == startAfterBoundary)
                {
                    break;
                }
                startAfter++;
            }
        }

        for (int i = 0; i < count; i++)
        {
            // Wraps around the array, e.g. four boundaries starting after index 1 yield 2, 3, 0,
            // 1; the given boundary comes last.
            int index = i + startAfter + 1;
            if (index >= count)
            {
                index = index - count;
            }
            yield return Boundaries[index];
        }
    }

    public void LogToConsole()
    {
        MonoBehaviour parent = this.Parent as MonoBehaviour;
        if (parent != null)
        {
            Debug.Log(string.Format("parent wp: {0}", parent.name), parent);
        }
        else
        {
            Debug.Log("parent is NULL");
        }

        // Rebuilds the links so their state can be inspected.
        GetSiblings(null, true);

    }
}

public class NavPointX : NavPoint
{
    public NavBoundary TargetBoundary;
    public override void ReceiveWalkEvent(Walker walker, WalkEventType eventType, UnityEngine.Object parameter)
    {
        // The parameter must be the very TargetBoundary object for the achievement; the base
        // reservation handling then runs for every event.
        if (TargetBoundary && TargetBoundary == parameter)
        {
            CloudWrapper.Impl.UnlockAchievement("Shortcut");
        }
        base.ReceiveWalkEvent(walker, eventType, parameter);
    }
}
