/*
 * After GameController reports init finished, binds a TapGesture, fetched or added, to a
 * ScriptableEvent. Each tap executes that event with this component as parameter, but only while
 * GameController.inputEnabled is true.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TapExecuter : MonoBehaviour {
    public ScriptableEvent EventToLaunch;

    private void Start() {
        GameController.Instance.OnInitFinished += init;
    }

    private void init() {
        if (!EventToLaunch) {
            // Without an assigned event, it uses a ScriptableEvent on this GameObject. If there is
            // none, it logs and adds no gesture.
            EventToLaunch = GetComponent<ScriptableEvent>();
        }
        if (EventToLaunch) {
            var tapGesture = this.GetOrAddComponent<TouchScript.Gestures.TapGesture>();
            tapGesture.Tapped += (sender, args) => {
                if (GameController.inputEnabled) {
                    EventToLaunch.Execute(this);
                }
            };
        } else {
            Debug.LogError("no EventToLaunch");
        }
    }
}
