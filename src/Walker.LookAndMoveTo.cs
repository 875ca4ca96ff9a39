using UnityEngine;

// The part of Walker that Walker.cs calls and does not hold.
public abstract partial class Walker
{
    /// <summary>
    /// Turns the walker, at once, toward the way it goes into the destination point across
    /// otherBoundary, upright on that point; where that way runs along the point's up (a ladder)
    /// it faces the surface.
    /// </summary>
    void look(NavBoundary thisBoundary, NavBoundary otherBoundary)
    {
        var up = otherBoundary.CharacterNormal;
        var dir = Math3d.ProjectVectorOnPlane(up, -otherBoundary.FromCenterToBoundaryDir);
        if (dir.sqrMagnitude < 1e-6f)
            dir = -otherBoundary.Normal;
        StartLookToCor(Math3d.WorldRotationToLocal(Quaternion.LookRotation(dir, up), transform.parent));
    }

    /// <summary>MoveTo for a commander given as object (PushCommand).</summary>
    public bool MoveTo(NavPoint newDestination, bool idleOnFinish, object commander)
    {
        return MoveTo(newDestination, idleOnFinish, commander as Object);
    }
}
