/*
 * A serializable pair of nav boundaries with Static and Visual flags and the angle found when they
 * were matched. Create builds a link and adds it to both ends, so either boundary can reach the
 * other. Equality ignores the order of the pair and the flags.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class Link
{
    public NavBoundary[] boundaries;
    public bool Static, Visual;
    public float ConnectionAngle;

    /// <summary>
    /// Private, so links are made through Create and reach both ends.
    /// </summary>
    private Link(NavBoundary first, NavBoundary second, bool _static, bool _visual, float connectionAngle)
    {
        boundaries = new NavBoundary[2] { first, second };
        Static = _static;
        Visual = _visual;
        ConnectionAngle = connectionAngle;
    }

    NavBoundary First { get { return boundaries[0]; } }
    NavBoundary Second { get { return boundaries[1]; } }

    /// <summary>
    /// Adds the same instance to both boundaries, which can then find each other through
    /// GetOtherBoundary.
    /// </summary>
    public static Link Create(NavBoundary first, NavBoundary second, bool _static, bool _visual, float connectionAngle)
    {
        Link link = new Link(first, second, _static, _visual, connectionAngle);
        first.AddLink(link);
        second.AddLink(link);
        return link;
    }

    public bool Contains(NavBoundary nb)
    {
        return boundaries.Contains(nb);
    }

    public NavBoundary GetOtherBoundary(NavBoundary boundary)
    {
        // A boundary that is not in the link gets the first one back.
        return boundaries[0] == boundary ? boundaries[1] : boundaries[0];
    }

    /// <summary>
    /// Casts from 0.1 behind the first point's surface toward the second point. The result is true
    /// when the first thing hit is the second point's transform or one of its ancestors, and false
    /// when nothing is hit.
    /// </summary>
    public bool NpsVisibleFromEachOther()
    {
        var from = First.ParentNavPoint.Position - First.ParentNavPoint.Normal * 0.1f;
        var to = Second.ParentNavPoint.Position - from;
        Ray ray = new Ray(from, to);
        RaycastHit hit = new RaycastHit();
        Physics.Raycast(ray, out hit, float.PositiveInfinity, Layers.VisualObstaclesMask);
        return hit.transform && Second.ParentNavPoint.transform.IsChildOf(hit.transform);
    }

    /// <summary>
    /// Unordered, so (A, B) equals (B, A); Static, Visual and the angle are not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        var link_obj = obj as Link;
        if (link_obj == null)
            return false;
        if (!(boundaries[0] == link_obj.boundaries[0] || boundaries[0] == link_obj.boundaries[1]))
            return false;
        return boundaries[1] == link_obj.boundaries[0] || boundaries[1] == link_obj.boundaries[1];
    }

    public override string ToString() //for debug
    {
        return (boundaries[0] == null ? "NULL" : boundaries[0].ToString()) + "; " +
            (boundaries[1] == null ? "NULL" : boundaries[1].ToString()) + "; static: " + Static;
    }

    /// <summary>
    /// Static links also draw each boundary's line to its own point; every link draws a blue line
    /// between the two boundaries.
    /// </summary>
    public void DrawGizmo(NavBoundary caller)
    {
        if (First == null || Second == null)
        {
            Debug.Log("some boundary is null. Called from: ", caller);
            return;
        }
        foreach (var boundary in boundaries)
        {
            if (Static)
            {
                Gizmos.color = DebugColors.NavLinkColor;
                Gizmos.DrawLine(boundary.ParentNavPoint.Position, boundary.Position);
            }
        }
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(First.GizmoPosition, Second.GizmoPosition);
    }
}
