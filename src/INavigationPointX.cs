/*
 * Extension methods that turn an INavigationPoint into positions a Walker stands at. Positions are
 * offset by per-type clearances, converted into the point's Root space, or projected from a screen
 * point onto the point's plane. They also resolve a boundary to its NavPoint and compute the
 * signed angle between two connected points.
 */
using UnityEngine;

public static class INavigationPointX
{
    public static Vector3 WalkPosition(this INavigationPoint p, Walker walker)
    {
        // Stairs lift the position along CharacterNormal; ladders push it out along Normal; every
        // other type uses the raw position.
        if (p.PointType == PointType.Stairs)
        {
            return p.Position + p.CharacterNormal*walker.stairsClearance;
        }
        if (p.PointType == PointType.Ladder)
        {
            Vector3 pos = p.Position + p.Normal*walker.ladderClearance;
            NavPoint np = p as NavPoint;
            if (np)
            {
                // Only a NavPoint gets this extra shift of half a unit back along CharacterNormal,
                // so a boundary on a ladder keeps just the clearance offset.
                pos -= p.CharacterNormal*0.5f;
            }
            return pos;
        }
        return p.Position;
    }

    public static Vector3 RelativeToRootPosition(this INavigationPoint p, Vector3 worldPos)
    {
        // Root is the point's reference transform, so the result stays valid while that root
        // moves.
        return p.Root.InverseTransformPoint(worldPos);
    }


    public static Vector3 RelativeToRootWalkPosition(this INavigationPoint p, Walker walker)
    {
        return RelativeToRootPosition(p, p.WalkPosition(walker));
    }

    public static Vector3 ScreenPointToWalkPosition(this INavigationPoint p, Vector3 screenPoint, Walker walker)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);


        // When the camera ray is almost perpendicular to the normal, it runs nearly parallel to
        // the plane and an intersection would be unstable, so the point's own walk position is
        // used instead.
        if (Math3d.CheckPerpendicularity(ray.direction, p.Normal, 0.1f))
        {
            return p.RelativeToRootWalkPosition(walker);
        }

        Vector3 hitPoint;
        // The plane passes through the walk position, not the raw position, so clicks land at the
        // same clearance the walker uses.
        if (!Math3d.LinePlaneIntersection(out hitPoint, ray.origin, ray.direction.normalized, p.Normal, p.WalkPosition(walker)))
        {
            Debug.LogError("cant project screen point on boundary");
        }
        return p.RelativeToRootPosition(hitPoint);
    }

    /// <summary>
    /// A NavPoint resolves to itself; a boundary resolves to the NavPoint it belongs to.
    /// </summary>
    public static NavPoint GetNavPoint(this INavigationPoint point)
    {
        NavPoint navPoint = point as NavPoint;
        if (navPoint)
        {
            return navPoint;
        }

        NavBoundary boundary = point as NavBoundary;
        return boundary.ParentNavPoint;
    }

    /// <summary>
    /// Signed angle between nav points.
    /// Returns 1.337 if nav points are not neighbors
    /// </summary>
    public static float AngleSigned(this INavigationPoint first, INavigationPoint second)
    {
        NavBoundary[] boundaries = first.GetNavPoint().GetConnectingBoundaries(second.GetNavPoint());
        float angle = 1.337F;
        if (boundaries != null)
        {
            // Normals are compared here, not character normals; angle is only overwritten when the
            // boundaries pass the compatibility check.
            NavPoint.CheckCompatibility(boundaries[0], boundaries[1], ref angle, true);
        }
        
        return angle;
    }
}
