/*
 * Completed is derived rather than stored: it is true whenever the timer is not running, and
 * assigning it only logs.
 */
using UnityEngine;

public class Timer : ScriptableEvent {
    public override bool Completed {
        get {
            return !IsRunning;
        } 
        set {
            Debug.LogError("cant set completed on timer");
        }
    }

    protected override bool doFastForwardOnStartFromCompleted() {
        return false;
    }
}
