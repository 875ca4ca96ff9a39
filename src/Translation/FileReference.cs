namespace Translation {
    using System;

    /// <summary>
    /// A file to use instead of the default one on the listed platforms.
    /// </summary>
    [Serializable]
    public class FileReference {
        public string pathOrUrl;
        public EPlatform[] platforms = new EPlatform[0];
    }
}
