/*
 * Each run flips a local flag and passes it to GameController.SetInput. The flag starts true, so
 * the first run turns input off.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class InputSwitcher : ScriptableEvent {
    private bool inputEnabled = true;
    protected override bool InstantExecution(object parameter) {
        inputEnabled = !inputEnabled;
        GameController.SetInput(inputEnabled, this);
        return true;
    }
}
