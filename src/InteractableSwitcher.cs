/*
 * Flips the interactable state of the Selectable on the same GameObject on every run.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class InteractableSwitcher : ScriptableEvent {
    private Selectable selectable;

    protected override void InitInternal() {
        base.InitInternal();
        // The Selectable is looked up once, after base initialization, and reused by every
        // execution.
        selectable = GetComponent<Selectable>();
    }

    protected override bool InstantExecution(object parameter) {
        selectable.interactable = !selectable.interactable;
        return true;
    }
}
