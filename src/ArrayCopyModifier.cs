using UnityEngine;

/// <summary>
/// Simple array copy
/// </summary>
public class ArrayCopyModifier : CopyModifier
{
    /// <summary>
    /// This class declares only settings and does not override modify, so the inherited one yields
    /// no copies.
    /// </summary>
    public float value = 180f;
    public float count = 1f;

    public bool rotate = true;
}
