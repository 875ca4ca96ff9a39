/// <summary>
/// Marker of the game's MonoBehaviours seen through an interface (IMonobehaviourX casts it back).
/// </summary>
public interface IMonoBehaviour
{
}
