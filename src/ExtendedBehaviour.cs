using UnityEngine;

/// <summary>
/// Common base of the game's behaviours; it adds nothing that its subclasses call.
/// </summary>
public class ExtendedBehaviour : MonoBehaviour
{
}
