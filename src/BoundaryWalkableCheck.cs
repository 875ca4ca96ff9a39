/// <summary>
/// Decides whether a walker may cross a boundary at a given connection angle.
/// </summary>
public delegate bool BoundaryWalkableCheck(NavBoundary nb, float connectionAngle);
