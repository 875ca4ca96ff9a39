/*
 * Scripted event that moves the main camera's CameraAnimator on to its next point and completes
 * when the move ends. Before the move it cancels any pinch zoom and waits for that zoom to stop.
 */
using UnityEngine;
using System.Collections;

public class CameraNextPoint: ScriptableEvent
{
  private CameraAnimator cameraAnimator;

  public int overrideIndex = -1;

  protected override void InitInternal()
  {
    // Adds a CameraAnimator to the main camera when it has none.
    cameraAnimator = Camera.main.gameObject.GetOrAddComponent<CameraAnimator>();
  }

  protected override IEnumerable ContinuousExecution(object parameter)
  {
    if (Singleton<CameraPinch>.HasInstance())
    {
      var zoom = Singleton<CameraPinch>.Instance;
      zoom.CancelZoom();
      // The move starts only after the pinch zoom reports it is no longer running.
      while (zoom.IsRunning)
      {
        yield return null;
      }
    }
    // A negative overrideIndex keeps the animator's own order; otherwise the given index applies
    // to this move only.
    if (overrideIndex>=0)
    {
      cameraAnimator.SetIndex(overrideIndex);
    }
    cameraAnimator.Execute(parameter: parameter);
    while (cameraAnimator.IsRunning)
    {
      yield return null;
    }
  }

  protected override void FastForwardInternal(object parameter)
  {
    cameraAnimator.FastForward();
  }
}
