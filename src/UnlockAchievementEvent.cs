/*
 * Each execution unlocks the achievement whose id is set in the field, through CloudWrapper.Impl.
 */
using System;

public class UnlockAchievementEvent : ScriptableEvent {
    public String id;

    protected override bool InstantExecution(object parameter) {
        CloudWrapper.Impl.UnlockAchievement(id);
        return true;
    }
}
