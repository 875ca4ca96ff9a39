/// <summary>
/// A CompletedSetter whose SetToCompleted is always false.
/// </summary>
public sealed class ToUncompleted : CompletedSetter {
    protected override bool SetToCompleted {
        get {
            return false;
        }
    }
}
