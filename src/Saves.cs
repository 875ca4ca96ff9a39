/// <summary>
/// Saved values shared by several screens.
/// </summary>
public static class Saves
{
    /// <summary>
    /// -1: not decided yet; 0: the iap warning is not shown; 1: it is.
    /// </summary>
    public static readonly Ref<int> ShowIapWarning = PlayerPrefsX.SaveableInt("ShowIapWarning", -1, true);

    public static readonly Ref<int> RateUsPressedCount = PlayerPrefsX.SaveableInt("RateUsPressedCount", 0, true);

    /// <summary>
    /// The key count last acknowledged in the new-keys notice.
    /// </summary>
    public static readonly Ref<int> LastKeyNotification = PlayerPrefsX.SaveableInt("LastKeyNotification", 0, true);
}
