/*
 * Every LateUpdate moves each attractor's transform onto the main camera's ray for this object's
 * position, nudged 0.01 along the camera's forward.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class PlaceAtScreenPosEvent : MonoBehaviour {
    public ScriptableEvent [] attractors;
    
    public void LateUpdate() {
        attractors.ForEachX(a => PlaceAtScreenPos(a.transform, transform.position));
    }

    public static void PlaceAtScreenPos(Transform subject, Vector3 worldPos) {
        var cam = Camera.main;
        subject.transform.position = cam.WorldPointToRay(worldPos).origin + cam.transform.forward*.01f;
    }
}
