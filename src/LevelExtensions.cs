/// <summary>
/// Unity-style truth test of a Level (StoryTeller writes `if (level)`): true when not null.
/// </summary>
public static class LevelExtensions {
	extension(Level) {
		public static bool operator true(Level level) { return level != null; }
		public static bool operator false(Level level) { return level == null; }
	}
}
