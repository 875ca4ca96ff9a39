/// <summary>
/// Categories that analytics events are grouped under: social sharing or app rating.
/// </summary>
public enum AnalyticsCategory
{
    Social,
    RateUs
}
