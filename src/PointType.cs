/// <summary>
/// Kinds of navigation points, which set how walkers may use them.
/// </summary>
public enum PointType
{
	Regular,
	Ladder,
	Stairs,
	OnlyGirl,
	CassetteOnly,
	Door,
	Magic,
	Round1Inner,
	Button
}
