using UnityEngine;

/// <summary>
/// Vector and rotation helpers of the world geometry.
/// </summary>
public static class Math3d
{
    /// <summary>
    /// Nothing needs preparing: the helpers keep no state.
    /// </summary>
    public static void Init()
    {
    }

    /// <summary>
    /// Whether the two directions point the same way (within about 1 degree).
    /// </summary>
    public static bool CoDirectional(Vector3 a, Vector3 b)
    {
        return Vector3.Dot(a.normalized, b.normalized) > 0.9998f;
    }

    public static Vector3 Average(Vector3[] points)
    {
        var sum = Vector3.zero;
        foreach (var p in points) sum += p;
        return sum / points.Length;
    }

    /// <summary>
    /// Whether the two directions are perpendicular: the cosine of their angle is under epsilon.
    /// </summary>
    public static bool CheckPerpendicularity(Vector3 a, Vector3 b, float epsilon)
    {
        return Mathf.Abs(Vector3.Dot(a.normalized, b.normalized)) < epsilon;
    }

    /// <summary>
    /// The distance between the two world points on the main camera's view, in viewport units.
    /// </summary>
    public static float CalcNormalizedViewportDistance(Vector3 p1, Vector3 p2)
    {
        var cam = Camera.main;
        Vector2 v1 = cam.WorldToViewportPoint(p1), v2 = cam.WorldToViewportPoint(p2);
        return Vector2.Distance(v1, v2);
    }

    /// <summary>
    /// vector minus its part along planeNormal (a unit vector).
    /// </summary>
    public static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector)
    {
        return vector - Vector3.Dot(vector, planeNormal) * planeNormal;
    }

    /// <summary>
    /// Where the line crosses the plane; false (and zero) when it runs parallel to it.
    /// </summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
    {
        intersection = Vector3.zero;
        var denominator = Vector3.Dot(lineVec, planeNormal);
        if (Mathf.Abs(denominator) < 1e-6f) return false;
        var length = Vector3.Dot(planePoint - linePoint, planeNormal) / denominator;
        intersection = linePoint + lineVec * length;
        return true;
    }

    public static Quaternion WorldRotationToLocal(Quaternion worldRotation, Transform parent)
    {
        return parent == null ? worldRotation : Quaternion.Inverse(parent.rotation) * worldRotation;
    }

    public static Quaternion LocalRotationToWorld(Quaternion localRotation, Transform parent)
    {
        return parent == null ? localRotation : parent.rotation * localRotation;
    }
}
