namespace Translation {
    using System.Collections.Generic;

    /// <summary>
    /// The words of one language: key to text.
    /// </summary>
    public class Dict : Dictionary<string, string> {
    }
}
