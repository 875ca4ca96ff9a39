/*
 * Fires inspector-configured UnityEvents as a ScriptableEvent. The generic base calls the
 * subclass's invokeEvents inside a try block and reports completion either way. There is a plain
 * variant and one that passes a stored int. T appears only in the base class's constraint.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class UnityEventsExecuter : UnityEventsExecuterBase<UnityEvent> {
    public UnityEvent events = new UnityEvent();

    protected override void invokeEvents() {
        events.Invoke();
    }
}

/// <summary>
/// A concrete subclass of UnityEvent&lt;int&gt; so the int variant has a serializable field type.
/// </summary>
[Serializable]
public class UnityEventInt : UnityEvent<int> {}

public abstract class UnityEventsExecuterBase<T> : ScriptableEvent where T : UnityEventBase {
    protected abstract void invokeEvents();
    
    protected override bool InstantExecution(object parameter) {
        try {
            invokeEvents();
        } catch (Exception eventsException) {
            Debug.LogError("UnityEventsExecuter exception " + eventsException, this);
        }
        return true;
    }
}

public class UnityEventsExecuterInt : UnityEventsExecuterBase<UnityEventInt> {
    public int parameter;
    public UnityEventInt events = new UnityEventInt();

    protected override void invokeEvents() {
        events.Invoke(parameter);
    }
}
