/// <summary>
/// A CompletedSetter whose SetToCompleted is always true.
/// </summary>
public sealed class ToCompleted : CompletedSetter {
    protected override bool SetToCompleted {
        get {
            return true;
        }
    }
}
