/*
 * Platforms a FileReference can name to swap in its file.
 */
namespace Translation {
    public enum EPlatform {
        ANDROID,
        IOS,
        WP8,
        BB10,
        DESKTOP
    }
}
