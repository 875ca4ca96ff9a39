/// <summary>
/// Marker of the world pieces (WorldPiece implements it).
/// </summary>
public interface IWorldPiece : IMonoBehaviour
{
}
