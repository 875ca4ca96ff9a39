using System;

/// <summary>
/// A span of floats from min to max.
/// </summary>
[Serializable]
public struct Range
{
    public float min, max;

    public Range(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// A random value from min to max.
    /// </summary>
    public float Random()
    {
        return UnityEngine.Random.Range(min, max);
    }
}
