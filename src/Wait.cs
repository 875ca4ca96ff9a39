/*
 * Finishes once waitFor stops running, checking it once per yield. With no waitFor it finishes at
 * once.
 */
using System.Collections;
using UnityEngine;

public class Wait : ScriptableEvent {
    public ScriptableEvent waitFor;

    protected override IEnumerable ContinuousExecution(object parameter) {
        if (waitFor) {
            while (waitFor.IsRunning) {
                yield return null;
            }
        }
    }
}
