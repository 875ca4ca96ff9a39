/*
 * Declares the game's eight achievements in two forms: shared UnifiedAchievement objects, each
 * built from a name and an ID string, and the same ID strings returned as plain text. The two
 * lists spell out each ID separately, so adding, renaming or removing an achievement means editing
 * both classes, since nothing in this code ties them together.
 */
using Pribetor.CloudOnce.Internal;

namespace Pribetor.CloudOnce
{
    public static class Achievements
    {
        /// <summary>
        /// The type initializer creates each field once, so every read of a property returns the
        /// same instance rather than a new one.
        /// </summary>
        private static readonly UnifiedAchievement s_breakTheGame = new UnifiedAchievement("BreakTheGame", "ACHIEVEMENT_ID_BREAK_THE_GAME");
        private static readonly UnifiedAchievement s_shortcut = new UnifiedAchievement("Shortcut", "ACHIEVEMENT_ID_SHORTCUT");
        private static readonly UnifiedAchievement s_firstTap = new UnifiedAchievement("FirstTap", "ACHIEVEMENT_ID_FIRST_TAP");
        private static readonly UnifiedAchievement s_impatient = new UnifiedAchievement("Impatient", "ACHIEVEMENT_ID_IMPATIENT");
        private static readonly UnifiedAchievement s_meetBitePeople = new UnifiedAchievement("MeetBitePeople", "ACHIEVEMENT_ID_MEET_BITE_PEOPLE");
        private static readonly UnifiedAchievement s_meetCassette = new UnifiedAchievement("MeetCassette", "ACHIEVEMENT_ID_MEET_CASSETTE");
        private static readonly UnifiedAchievement s_saveBitePeople = new UnifiedAchievement("SaveBitePeople", "ACHIEVEMENT_ID_SAVE_BITE_PEOPLE");
        private static readonly UnifiedAchievement s_meetYourself = new UnifiedAchievement("MeetYourself", "ACHIEVEMENT_ID_MEET_YOURSELF");

        /// <summary>
        /// Getter-only properties let callers read the achievements but never replace the stored
        /// instances.
        /// </summary>
        public static UnifiedAchievement BreakTheGame { get { return s_breakTheGame; } }
        public static UnifiedAchievement Shortcut { get { return s_shortcut; } }
        public static UnifiedAchievement FirstTap { get { return s_firstTap; } }
        public static UnifiedAchievement Impatient { get { return s_impatient; } }
        public static UnifiedAchievement MeetBitePeople { get { return s_meetBitePeople; } }
        public static UnifiedAchievement MeetCassette { get { return s_meetCassette; } }
        public static UnifiedAchievement SaveBitePeople { get { return s_saveBitePeople; } }
        public static UnifiedAchievement MeetYourself { get { return s_meetYourself; } }
    }

    public static class CloudIDs
    {
        /// <summary>
        /// Each string here must equal the second constructor argument of the matching field in
        /// Achievements. For example, FirstTap returns ACHIEVEMENT_ID_FIRST_TAP, which is the same
        /// ID that s_firstTap was built with.
        /// </summary>
        public static class AchievementIDs
        {
            public static string BreakTheGame { get { return "ACHIEVEMENT_ID_BREAK_THE_GAME"; } }
            public static string Shortcut { get { return "ACHIEVEMENT_ID_SHORTCUT"; } }
            public static string FirstTap { get { return "ACHIEVEMENT_ID_FIRST_TAP"; } }
            public static string Impatient { get { return "ACHIEVEMENT_ID_IMPATIENT"; } }
            public static string MeetBitePeople { get { return "ACHIEVEMENT_ID_MEET_BITE_PEOPLE"; } }
            public static string MeetCassette { get { return "ACHIEVEMENT_ID_MEET_CASSETTE"; } }
            public static string SaveBitePeople { get { return "ACHIEVEMENT_ID_SAVE_BITE_PEOPLE"; } }
            public static string MeetYourself { get { return "ACHIEVEMENT_ID_MEET_YOURSELF"; } }
        }
    }
}
