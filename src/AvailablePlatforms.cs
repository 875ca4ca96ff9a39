/// <summary>
/// Target platforms that a build can be configured for.
/// </summary>
public enum AvailablePlatforms
{
    iOs,
    Android,
    WindowsPhone8,
    Blackberry10
}
