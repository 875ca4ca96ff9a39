/// <summary>
/// The debugging helper object, created once at start; nothing calls into it.
/// </summary>
public class DebugUtils : Singleton<DebugUtils>
{
}
