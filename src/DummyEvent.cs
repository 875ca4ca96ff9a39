/// <summary>
/// A ScriptableEvent whose instant execution does nothing and always returns true.
/// </summary>
public class DummyEvent : ScriptableEvent {
    protected override bool InstantExecution(object parameter) {
        return true;
    }
}
