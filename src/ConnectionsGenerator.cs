/*
 * Builds links between the boundaries of nav points and picks the nav points under a screen
 * position. Init stores every point and must run before anything reads allNavPoints. Static links
 * are made once among top-level points by overlap tests in the world. Visual links are made when
 * boundaries line up on screen from the current camera, so they depend on the view. Both paths end
 * in Link.Create, which registers the link with each boundary.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Linq;


public class ConnectionsGenerator
{
    /// <summary>
    /// Set by Init; BuildStaticConnectionsInStaticPoints and BuildVisualConnection read it.
    /// </summary>
    public NavPoint[] allNavPoints;
    /// <summary>
    /// Gets each point whose InvisiblePoint is set, once per Init call; Init does not clear it
    /// first.
    /// </summary>
    public List<NavPoint> InvisiblePoints = new List<NavPoint>();
 

    #region Important For Editor Generation
    private List<NavBoundary> loggedAlready = new List<NavBoundary>();

    /// <summary>
    /// First tries the exact ray under the screen point. If that misses or fails the check, it
    /// sweeps a sphere whose radius is 15% of the view height (orthographic size 5 gives 1.5 units)
    /// and tries the hits nearest on screen first. Returns the nav points of the first collider
    /// that passes, or null.
    /// </summary>
    public List<NavPoint> ClosestNavPoints(Vector2 screenPoint, Func<NavPoint, bool> checkPoint)
    {
        Camera cam = Camera.main;
        Ray ray = cam.ScreenPointToRay(screenPoint);
        List<NavPoint> nps = null;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity, Layers.VisualObstaclesMask))
        {
            if (checkHit(hit, checkPoint, out nps))
            {
                return nps;
            }
        }
        float sphereRadius = cam.orthographicSize * 2 * 0.15f;
        var hits = Physics.SphereCastAll(ray, sphereRadius, float.PositiveInfinity,
                Layers.VisualObstaclesMask);
        var hitsOrdered = hits.OrderBy(h => (screenPoint - (Vector2)cam.WorldToScreenPoint(h.transform.position)).sqrMagnitude);
        // Any stops at the first passing hit, so nps then holds that hit's points.
        if (hitsOrdered.Any(sphereHit => checkHit(sphereHit, checkPoint, out nps)))
        {
            return nps;
        }
        return null;
    }

    /// <summary>
    /// Passes only when the collider has nav points, the first of them reports visible from
    /// UpdateVisible, and at least one satisfies checkPoint; nps is set in every case.
    /// </summary>
    bool checkHit(RaycastHit hit, Func<NavPoint, bool> checkPoint, out List<NavPoint> nps)
    {
        nps = NavPoint.GetNavPoints(hit.collider);
        if (nps != null && nps.Count > 0)
        {
            if (nps[0].UpdateVisible())
            {
                if (nps.Any(checkPoint))
                    return true;
            }
        }
        return false;
    }

    #endregion

    public void Init(NavPoint[] allPoints)
    {
        allNavPoints = allPoints;
        foreach (var np in allNavPoints)
        {
            np.Init();
            if (np.InvisiblePoint)
                InvisiblePoints.Add(np);
        }
    }

    #region generate static

    public void BuildStaticConnectionsInStaticPoints()
    {
        // Only points without a Parent take part, both as sources and as candidates.
        BuildStaticPhysicalConnections(allNavPoints.Where(np => np.Parent == null).ToList());
    }

    
    /// <summary>
    /// Drops each point whose root lies within 0.05 units of a different root when neither point
    /// has static connections. Both points of such a pair are dropped, not just one. Points sharing
    /// a root are never compared, and the order of the rest is kept.
    /// </summary>
    public static List<NavPoint> FindNavPointsWithoutLocationDuplication(List<NavPoint> navPoints)
    {
        List<NavPoint> nonDouplicated = new List<NavPoint>();
        foreach (var np1 in navPoints)
        {
            bool hasConnToSomePoint = true;
            foreach (var np2 in navPoints)
            {
                NavPoint[] both = { np1, np2 };
                if (np1.Root != np2.Root && Vector3.Distance(np1.Root.position, np2.Root.position) < 0.05f
                    && both.All(point => !point.HasStaticConnections()))
                {
                    hasConnToSomePoint = false;
                    break;
                }
            }
            if (hasConnToSomePoint)
            {
                nonDouplicated.Add(np1);
            }
        }        
        return nonDouplicated;
    }

    public void BreakConnections(List<NavPoint> points)
    {
        for (int i = 0; i < points.Count; i++)
        {
            points[i].BreakConnections();
        }
    }

    /// <summary>
    /// For each non-null boundary of each point, links it to close boundaries on other points of
    /// the same list and marks the links static. A close pair is reached from both of its ends.
    /// </summary>
    public void BuildStaticPhysicalConnections(List<NavPoint> points)
    {
        foreach (var np in points)
        {
            NavBoundary[] boundaries = np.Boundaries;
            for (int j = 0; j < boundaries.Length; j++)
            {
                var boundary = boundaries[j];
                if (boundary != null)
                {
                    BuildPhysicalConnection(boundary, points, true);
                }
            }
        }
    }
    #endregion

    #region generate connections runtime
    /// <summary>
    /// Boundaries flagged specialVisualSearch, or stairs whose up is perpendicular to the view,
    /// link to the first such boundary on another point within 0.1 of normalized viewport distance.
    /// Otherwise, or if none is near, a visible boundary casts a camera ray just past its edge. It
    /// then links each compatible boundary of the piece hit that overlaps it on screen.
    /// </summary>
    public void BuildVisualConnection(NavBoundary boundary)
    {
        Camera cam = Camera.main;
        // && binds tighter than ||, so the perpendicularity test applies only to stairs;
        // specialVisualSearch alone is enough.
        Func<NavBoundary, bool> navBoundariesPredic = nb => nb.specialVisualSearch || nb.PointType == PointType.Stairs &&
                                 Math3d.CheckPerpendicularity(Camera.main.transform.forward, nb.transform.up, 0.005f);
        if (navBoundariesPredic(boundary))
        {
            var searchIn = allNavPoints.Where(np => np != boundary.ParentNavPoint).SelectMany(np => np.Boundaries)
                .Where(nb => nb && navBoundariesPredic(nb));
            foreach (var other in searchIn)
            {
                float dist = Math3d.CalcNormalizedViewportDistance(boundary.Position, other.Position);
                // Only the first match is linked; the method returns before any screen ray is
                // cast.
                if (dist < 0.1f)
                {
                    Link.Create(boundary, other, false, true, 0);
                    return;
                }
            }
        }

        if (!boundary.Visible())
            return;
        Vector3 endPos = boundary.Position;
        NavPoint np = boundary.ParentNavPoint;
        // The offset is 2 * 0.2 = 0.4 units outward from the point's center, so the ray lands on
        // whatever is drawn next to this edge.
        Ray ray = cam.WorldPointToRay(endPos + boundary.FromCenterToBoundaryDir * 
            2 * 0.2f);
        RaycastHit hit;
        if (Utils.RaycastIgnoring(boundary.IgnoreHitsPredicate, ray, out hit, float.PositiveInfinity,
            Layers.VisualObstaclesMask))
        {
            List<NavPoint> nps = NavPoint.GetNavPoints(hit.collider);
            for (int i = 0; i < nps.Count; i++)
            {
                var navPoint = nps[i];
                if (navPoint != np)
                {
                    // Filled by CheckCompatibility through ref and kept across the boundaries of
                    // this point.
                    float angle = -1;
                    for (int j = 0; j < navPoint.Boundaries.Length; j++)
                    {
                        var other = navPoint.Boundaries[j];
                        // Dropping the part along the camera's forward ignores depth, so
                        // boundaries that meet on screen pass even when far apart in the world.
                        if (other && (Math3d.ProjectVectorOnPlane(cam.transform.forward, boundary.Position - other.Position)).sqrMagnitude < Const.connectionMarginSqr &&
                            NavPoint.CheckCompatibility(boundary, other, ref angle, false))
                        {
                            Link.Create(boundary, other, false, true, angle);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds colliders within 0.2 units of the boundary and takes their nav points other than the
    /// boundary's own. It links each of their boundaries that lies within the connection margin and
    /// passes CheckCompatibility. makeStatic sets the links' flag; these links are never visual.
    /// </summary>
    public void BuildPhysicalConnection(NavBoundary boundary,  List<NavPoint> searchIn, bool makeStatic)
    {
        var colArray = Physics.OverlapSphere(boundary.Position, 0.2f, 
            Layers.VisualObstaclesMask);
        for (int i = 0; i < colArray.Length; i++)
        {
            var navPoints = NavPoint.GetNavPoints(colArray[i]);
            for (int j = 0; j < navPoints.Count; j++)
            {
                NavPoint np = navPoints[j];
                if (np == null || np == boundary.ParentNavPoint)
                {
                    continue;
                }

                // A null searchIn allows any point.
                if (searchIn != null && !searchIn.Contains(np))
                {
                    continue;
                }

                foreach (var other in np.Boundaries)
                {
                    if (other == null)
                        continue;

                    // Compares the squared distance with the squared margin, so no square root is
                    // taken.
                    if (Vector3.SqrMagnitude(other.transform.position - boundary.transform.position) < Const.connectionMarginSqr)
                    {                       
                        float angle = -1;
                        if (NavPoint.CheckCompatibility(boundary, other, ref angle, false))
                        {
                            Link.Create(boundary, other, makeStatic, false, angle);
                        }
                    }
                }
            }
        }
    }
    #endregion
}
