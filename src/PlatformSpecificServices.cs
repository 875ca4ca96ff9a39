/// <summary>
/// The platform services of the platform the game runs on; this build runs on desktop.
/// </summary>
public static class PlatformSpecificServices
{
	public static PlatformSpecificServiceImpl Impl = new DesktopServices();
}
