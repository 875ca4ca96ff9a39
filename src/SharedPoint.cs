/*
 * A WorldPiece that draws a 1.1-unit cube gizmo at its position when drawGizmo is set.
 */
using UnityEngine;

public class SharedPoint : WorldPiece
{
    public bool drawGizmo;

    private void OnDrawGizmos()
    {
        if (!drawGizmo)
        {
            return;
        }
        const float s = 1.1F;
        Gizmos.color = DebugColors.NavPointColor;

        Gizmos.DrawCube(transform.position, new Vector3(s, s, s));
    }
}
