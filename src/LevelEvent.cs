/// <summary>
/// A MethodCallerStatic bound to Level, with no members of its own.
/// </summary>
public class LevelEvent : MethodCallerStatic<Level> {}
