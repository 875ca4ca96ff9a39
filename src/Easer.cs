/*
 * Each Ease overload reduces t to an eased fraction through evaluate and blends from and to by it
 * (Slerp for rotations). evaluate reads a precalculated table when the ease has one, and otherwise
 * calls calculate, which applies a textbook formula or looks up a named curve. The tables and the
 * curve data are static and shared, so Initialize must run first: before it, every call is
 * computed afresh and named eases come out linear.
 */
using System;
using System.Collections.Generic;
using EaserCore;
using UnityEngine;

/// <summary>
/// Easing of floats, vectors, colours and rotations. The textbook eases are formulas; the named
/// ones are curves of EaserData (the Resources asset "EaserData", an EaserDataWrapper), linear
/// where none is given. Initialize() loads the curves and precalculates the eases that
/// ProjectSettings.easesToPrecalculate names.
/// </summary>
public static class Easer
{
    /// <summary>
    /// 100 steps give 101 samples, at t = 0, 0.01, and so on up to 1.
    /// </summary>
    const int tableSteps = 100;
    static readonly Dictionary<EaserEase, float[]> tables = new Dictionary<EaserEase, float[]>();
    static EaserData data;

    public static void Initialize()
    {
        var wrapper = Resources.Load<EaserDataWrapper>("EaserData");
        data = wrapper != null ? wrapper.data : null;
        // Clearing drops the tables of eases that the settings no longer list.
        tables.Clear();
        foreach (var ease in ProjectSettings.Instance.easesToPrecalculate)
        {
            var table = new float[tableSteps + 1];
            for (int i = 0; i <= tableSteps; i++) table[i] = calculate(ease, (float)i / tableSteps);
            tables[ease] = table;
        }
    }

    public static float Ease(EaserEase ease, float from, float to, float t)
    {
        // Back and Elastic fractions leave [0, 1], so these results overshoot from and to.
        return from + (to - from) * evaluate(ease, t);
    }

    public static Vector3 Ease(EaserEase ease, Vector3 from, Vector3 to, float t)
    {
        return from + (to - from) * evaluate(ease, t);
    }

    public static Color Ease(EaserEase ease, Color from, Color to, float t)
    {
        return from + (to - from) * evaluate(ease, t);
    }

    public static Quaternion Ease(EaserEase ease, Quaternion from, Quaternion to, float t)
    {
        // Slerp clamps its fraction to [0, 1], so an overshooting ease stops at the end rotations.
        return Quaternion.Slerp(from, to, evaluate(ease, t));
    }

    /// <summary>
    /// Values from one frame to the next rising by Time.deltaTime * speed and ending on exactly 1,
    /// passed through the ease.
    /// </summary>
    public static IEnumerable<float> LerpToOne(float speed, EaserEase ease = EaserEase.Linear)
    {
        for (float t = 0; t < 1;)
        {
            // The cap makes the last value exactly 1 and ends the loop. For example, with speed 3
            // and frames of 0.1 s the values are 0.3, 0.6, 0.9 and then 1; 0 itself is never
            // yielded.
            t = Mathf.Min(1, t + Time.deltaTime * speed);
            // Yielding 1 rather than evaluate(1) lands on the target even when a curve ends
            // elsewhere.
            yield return t < 1 ? evaluate(ease, t) : 1;
        }
    }

    /// <summary>
    /// The eased fraction for the linear fraction t in [0, 1].
    /// </summary>
    static float evaluate(EaserEase ease, float t)
    {
        float[] table;
        if (!tables.TryGetValue(ease, out table)) return calculate(ease, t);
        // Clamping applies only to the table path; calculate gets t unclamped.
        var x = Mathf.Clamp01(t) * tableSteps;
        // At t = 1, x is 100 and i is capped at 99, so table[i + 1] stays in bounds and the result
        // is table[100]. At t = 0.257, x is 25.7, i is 25, and the result is table[25] plus 0.7 of
        // the step to table[26].
        var i = Mathf.Min((int)x, tableSteps - 1);
        return table[i] + (table[i + 1] - table[i]) * (x - i);
    }

    static float calculate(EaserEase ease, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1, c4 = 2 * Mathf.PI / 3, c5 = 2 * Mathf.PI / 4.5f;
        switch (ease)
        {
            case EaserEase.Linear: return t;
            // Instant returns 1 for every t, so the value jumps straight to to.
            case EaserEase.Instant: return 1;
            case EaserEase.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case EaserEase.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
            case EaserEase.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
            case EaserEase.InBack: return c3 * t * t * t - c1 * t * t;
            case EaserEase.OutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
            case EaserEase.InOutBack:
                return t < 0.5f
                    ? Mathf.Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2) / 2
                    : (Mathf.Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
            case EaserEase.InCubic: return t * t * t;
            case EaserEase.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
            case EaserEase.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
            case EaserEase.InElastic:
                return t <= 0 ? 0 : t >= 1 ? 1 : -Mathf.Pow(2, 10 * t - 10) * Mathf.Sin((t * 10 - 10.75f) * c4);
            case EaserEase.OutElastic:
                return t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * c4) + 1;
            case EaserEase.InOutElastic:
                return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f
                    ? -(Mathf.Pow(2, 20 * t - 10) * Mathf.Sin((20 * t - 11.125f) * c5)) / 2
                    : Mathf.Pow(2, -20 * t + 10) * Mathf.Sin((20 * t - 11.125f) * c5) / 2 + 1;
            case EaserEase.InBounce: return 1 - outBounce(1 - t);
            case EaserEase.OutBounce: return outBounce(t);
            case EaserEase.InOutBounce: return t < 0.5f ? (1 - outBounce(1 - 2 * t)) / 2 : (1 + outBounce(2 * t - 1)) / 2;
            default:
                // A curve is matched by the enum member's name; with no data or no match, the ease
                // falls back to linear.
                var curve = data == null ? null : data.eases.Find(e => e.name == ease.ToString());
                return curve != null ? curve.curve.Evaluate(t) : t;
        }
    }

    static float outBounce(float t)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        // Four parabolic arcs, each one lower, meeting 1 at t = 1.
        if (t < 1 / d1) return n1 * t * t;
        if (t < 2 / d1) return n1 * (t -= 1.5f / d1) * t + 0.75f;
        if (t < 2.5 / d1) return n1 * (t -= 2.25f / d1) * t + 0.9375f;
        return n1 * (t -= 2.625f / d1) * t + 0.984375f;
    }
}
