using System.Collections;
using UnityEngine;

/// <summary>
/// Two-finger pinch on the main camera's orthographic size, within factors of the size the pinch
/// began at. CancelZoom eases back to that size (camera moves wait for it through IsRunning).
/// </summary>
public class CameraPinch : Singleton<CameraPinch>
{
    public float minZoom = 0.5f, maxZoom = 1f, cancelSpeed = 3;

    float sizeBeforeZoom = -1;
    Task cancelTask;

    public bool IsRunning { get { return cancelTask.IsRunning(); } }

    void Update()
    {
        if (Input.touchCount != 2 || IsRunning || !GameController.inputEnabled)
            return;
        Touch a = Input.GetTouch(0), b = Input.GetTouch(1);
        float now = (a.position - b.position).magnitude;
        float before = (a.position - a.deltaPosition - (b.position - b.deltaPosition)).magnitude;
        if (now <= 0 || before <= 0)
            return;
        var cam = Camera.main;
        if (sizeBeforeZoom < 0)
            sizeBeforeZoom = cam.orthographicSize;
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize * before / now, sizeBeforeZoom * minZoom, sizeBeforeZoom * maxZoom);
    }

    public void CancelZoom()
    {
        if (sizeBeforeZoom < 0)
            return;
        cancelTask = new Task(cancel(Camera.main, sizeBeforeZoom), false, true);
        sizeBeforeZoom = -1;
    }

    IEnumerator cancel(Camera cam, float to)
    {
        var from = cam.orthographicSize;
        foreach (var t in Easer.LerpToOne(cancelSpeed))
        {
            cam.orthographicSize = Easer.Ease(EaserEase.InOutSine, from, to, t);
            yield return null;
        }
    }
}
