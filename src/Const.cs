public static class Const
{
    /// <summary>
    /// The squared distance under which two boundaries join.
    /// </summary>
    public const float connectionMarginSqr = 0.01f;
}
