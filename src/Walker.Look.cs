using UnityEngine;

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
}
