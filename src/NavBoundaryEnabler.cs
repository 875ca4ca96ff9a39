/*
 * Flips the Walkable flag of a NavBoundary on every run. The boundary comes from the field or else
 * from this GameObject.
 */
using UnityEngine;

public class NavBoundaryEnabler : ScriptableEvent {
    [SerializeField]
    private NavBoundary boundary;

    private void Awake() {
        if (!boundary) {
            boundary = GetComponent<NavBoundary>();
        }
        // If no boundary is found, it logs and disables this component.
        if (!boundary) {
            Debug.LogError("boundary == null", this);
            enabled = false;
        }
    }

    protected override bool InstantExecution(object parameter) {
        boundary.Walkable = !boundary.Walkable;
        return true;
    }
}
