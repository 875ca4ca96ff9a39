/*
 * One edge of a NavPoint, which holds the links to boundaries on other nav points. Link and
 * visibility results are cached against GameController's WorldState. They are recomputed only
 * after the world state changes or the cache is cleared. Pathfinding reaches neighbouring
 * NavPoints through GetLinkedPoints, which rebuilds links through ConnectionsGenerator when stale.
 * Visible raycasts from the main camera to decide whether this boundary's own nav point is what
 * the camera sees.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class NavBoundary : MonoBehaviour, IMonoBehaviour, INavigationPoint, IDebuggable
{
    public bool specialVisualSearch;

    /// <summary>
    /// A boundary set here gets a link at Init and is drawn with an icon and a red line in the
    /// editor.
    /// </summary>
    [SerializeField] public NavBoundary staticConnection;
    /// <summary>
    /// Set only by Init; Normal is the only member that checks it for null.
    /// </summary>
    private NavPoint parentNavPoint;
    public bool visible;
    /// <summary>
    /// Gizmo cube size, also used to offset GizmoPosition.
    /// </summary>
    [HideInInspector] public float s = 0.065F;
    /// <summary>
    /// Every link is expected to be in the lists of both boundaries it joins, since Clear removes
    /// it from both ends.
    /// </summary>
    [SerializeField] public List<Link> links = new List<Link>(2);

    /// <summary>
    /// Holds the WorldState value the cached links and visibility were computed for; -1 marks the
    /// cache stale, as no state is assumed to equal it.
    /// </summary>
    private int lastCashedState = -1;
    /// <summary>
    /// Read by NavPoint.GetSiblings to skip this boundary, and toggled by an invisible NavPoint's
    /// visibility.
    /// </summary>
    public bool Walkable = true;


    PointType INavigationPoint.PointType
    {
        get { return parentNavPoint.PointType; }
    }

    /// <summary>
    /// Setting true stamps the current world state; setting false forces the next Visible or
    /// GetLinkedPoints call to recompute.
    /// </summary>
    public bool InActualState
    {
        get { return GameController.Instance.WorldState == lastCashedState; }
        set
        {
            if (value)
            {
                lastCashedState = GameController.Instance.WorldState;
            }
            else
            {
                lastCashedState = -1;
            }
        }
    }

    public NavPoint ParentNavPoint
    {
        get { return parentNavPoint; }
    }

    public PointType PointType
    {
        get { return ParentNavPoint.PointType; }
    }

    public Vector3 Normal
    {
        get
        {
            if (parentNavPoint)
            {
                return parentNavPoint.Normal;
            }
            else
            {
                // Falls back to world up so geometry still works before Init has run.
                this.Log("no parent");
                return Vector3.up;
            }
        }
    }

    public Vector3 FromCenterToBoundaryDir
    {
        get { return transform.position - parentNavPoint.Position; }
    }

    /// <summary>
    /// Poziomy wektor równoległy do krawędzi boundary.
    /// </summary>
    public Vector3 EdgeDirection
    {
        get { return Vector3.Cross(Normal, FromCenterToBoundaryDir).normalized; }
    }

    public Ray EdgeRay
    {
        get { return new Ray(Position, EdgeDirection); }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public Transform Root
    {
        get { return parentNavPoint.Root; }
    }

    public Vector3 CharacterNormal
    {
        get { return parentNavPoint.CharacterNormal; }
    }

    /// <summary>
    /// Called by NavPoint.Init; it must run before any member that reads the parent nav point.
    /// </summary>
    public void Init(NavPoint navPoint)
    {
        parentNavPoint = navPoint;
        if (staticConnection)
        {
            Link.Create(this, staticConnection, true, false, 0f);
        }
    }

    /// <summary>
    /// Link.Equals decides duplicates; a duplicate is not added, but a static flag on the new link
    /// is kept by making the existing one static.
    /// </summary>
    public void AddLink(Link linkToAdd)
    {
        Link existingLink = links.Find(l => l.Equals(linkToAdd));
        if (existingLink == null)
        {
            links.Add(linkToAdd);
        }
        else 
        {
            //merge fields
            if (!existingLink.Static && linkToAdd.Static)
            {
                existingLink.Static = true;
            }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift unvisited entries; static links survive and
    /// non-static ones are removed from both ends.
    /// </summary>
    public void Clear()
    {
        for (int i = links.Count - 1; i >= 0; i--)
        {
            Link link = links[i];
            if (!link.Static)
            {
                links.RemoveAt(i);
                NavBoundary other = link.GetOtherBoundary(this);
                if (!other.links.Remove(link))
                {
                    Debug.LogError("removal failed");
                }

                // Both ends lose a link, so both caches are marked stale.
                InActualState = false;
                other.InActualState = false;
            }
        }
    }

    /// <summary>
    /// Update visability
    /// </summary>
    public bool Visible(bool debugHit = false)
    {
        // While the world state is unchanged, the last result is returned without raycasting.
        if (InActualState)
        {
            return visible;
        }

        Camera cam = Camera.main;
        Vector3 worldPoint = Position;

        //move point to center
        Vector3 pointTowardCenter = worldPoint + (ParentNavPoint.Position - worldPoint)*0.1F;
        Ray ray = cam.WorldPointToRay(pointTowardCenter);

        RaycastHit hit;
        if (Utils.RaycastIgnoring(IgnoreHitsPredicate, ray, out hit, Mathf.Infinity, Layers.VisualObstaclesMask))
        {
            if (debugHit)
            {
                Debug.DrawRay(ray.origin, ray.direction*1000, Color.red, 10);
                Debug.Log("hitted " + hit.transform.name, hit.transform);
            }
            // Visible only when the first obstacle hit carries this boundary's own nav point among
            // its collider's direct children; hitting nothing counts as not visible.
            List<NavPoint> navPoints = NavPoint.GetNavPoints(hit.collider);
            for (int i = 0; i < navPoints.Count; i++)
            {
                if (navPoints[i] == ParentNavPoint)
                {
                    // The result is stored in visible so cached calls can return it.
                    return visible = true;
                }
            }
        }
        return visible = false;

    }

    public void RebuildConnections()
    {
        GetLinkedPoints(null, true);
    }

    /// <summary>
    /// Returns linked points from other world pieces.
    /// </summary>
    public List<NavPoint> GetLinkedPoints(BoundaryWalkableCheck CheckIfPointWalkable, bool rebuildConnection)
    {
        // Rebuilds when asked or when the world state has moved on: non-static links are dropped,
        // then physical and visual connections are regenerated.
        if (rebuildConnection || !InActualState)
        {
            Clear();
            ConnectionsGenerator connectionsGenerator = GameController.Instance.ConnectionsGenerator;
            connectionsGenerator.BuildPhysicalConnection(this, null, false); 
            connectionsGenerator.BuildVisualConnection(this);
            InActualState = true;
        }

        int count = links.Count;

        var listRes = new List<NavPoint>(count);

        for (int i = 0; i < count; i++)
        {
            Link link = links[i];
            NavBoundary otherPoint = link.GetOtherBoundary(this);
            if (otherPoint != null)
            {
                // A null check means every link is accepted; otherwise the callback sees the far
                // boundary and the link's angle.
                if (CheckIfPointWalkable == null || CheckIfPointWalkable(otherPoint, link.ConnectionAngle))
                {
                    listRes.Add(otherPoint.parentNavPoint);
                }
            }
        }

        return listRes;
    }

    /// <summary>
    /// Ignores hits on nav points that belong to the current walker.
    /// </summary>
    public bool IgnoreHitsPredicate(RaycastHit raycastHit)
    {
        Walker currentWalker = parentNavPoint.CurrentWalker;
        if (currentWalker == null)
        {
            return false;
        }

        List<NavPoint> navPoints = NavPoint.GetNavPoints(raycastHit.collider);
        foreach (NavPoint np in navPoints)
        {
            MonoBehaviour parent = np.ParentAsMB();
            if (parent != null && parent.transform == currentWalker.transform)
            {
                return true;
            }
        }
        return false;
    }

    public override string ToString()
    {
        return string.Format("{0}, parent: {1}", gameObject.name, parentNavPoint ? parentNavPoint.name : "NULL PARENT");
    }

    private void OnDrawGizmos()
    {
        if (staticConnection)
        {
            DrawIllusionIcon(Position);
            Gizmos.color = Color.red;
            Gizmos.DrawLine(Position, staticConnection.Position);
        }
        // The static-connection line is drawn even without a GameController; links and the state
        // cube need one with debug gizmos on.
        if (!GameController.HasInstance())
        {
            return;
        }
        if (!GameController.Instance.DrawDebugGizmos)
        {
            return;
        }
        foreach (Link l in links)
        {
            l.DrawGizmo(this);
        }

        if (parentNavPoint)
        {
            if (!Walkable)
            {
                Gizmos.color = Color.red;
            }
            else if (!Visible())
            {
                Gizmos.color = Color.magenta;
            }
            else
            {
                Gizmos.color = DebugColors.NavLinkColor;
            }
            Gizmos.DrawCube(GizmoPosition, new Vector3(s, s, s));
        }
    }

    public Vector3 GizmoPosition
    {
        // Moves the cube inward by s times the centre-to-edge vector and lifts it half of s along
        // the normal, so it sits just inside the edge above the surface.
        get { return Position - FromCenterToBoundaryDir*s + Normal*s/2; }
    }

    private void DrawIllusionIcon(Vector3 pos)
    {
        Gizmos.DrawIcon(pos, "visualConnection.gif");
    }

    public void LogToConsole()
    {
        // Invalidates the cache first so Visible really raycasts and draws the debug ray.
        this.InActualState = false;
        Visible(true);
        Debug.Log(string.Format("visible: {0}, walkable: {1}", visible, Walkable), this);
    }

}
