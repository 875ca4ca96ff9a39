/*
 * Moves the main camera between points of interest while a second float animator changes its
 * orthographic size. Setup waits for the game controller's init event and two more frames. It then
 * fills the point list from the scene if the inspector left it empty, and only after that runs the
 * base initialization. Each execution places the camera a fixed distance back along its view
 * direction from the next point, and it zooms when that point carries CameraAnimationData.
 */
using UnityEngine;
using System.Linq;

public class CameraAnimator : GlobalShiftAnimatorTransform
{
  public const float zOffset = -40;
  private ScriptableAnimatorFloat cameraSizeAnimator;
  Camera cam;

  protected override void InitInternalNew()
  {
    // Everything below, including base.InitInternalNew, runs only after this event and a two-frame
    // wait, so cameraSizeAnimator stays null until then.
    Singleton<GameController>.Instance.OnInitFinished += () =>
    {
      Task.WaitForNumOfFrames(2, ()=>
      {
        cam = Camera.main;

        pingPong = false;
        // The size animator reads and writes cam.orthographicSize through the Ref getter and
        // setter.
        cameraSizeAnimator = gameObject.AddComponent<ScriptableAnimatorFloat>();
        cameraSizeAnimator.Init(new Ref<float>(()=>
            cam.orthographicSize,
          f=> cam.orthographicSize = f
        ));
        if (points.Length==0)
        {
          // With no inspector points, the scene's points are used in name order, and the camera
          // snaps to the first one without moving the background.
          var foundPoints = PointOfInterest.PointsOfInterestSorted();
          if (foundPoints.Any())
          {
            foundPoints[0].updateCam(false);
            points = foundPoints.Select<PointOfInterest, Transform>(p => p.transform).ToArray();
          }
          else
          {
            Debug.LogError("no points of interests found");
          }
        }
        base.InitInternalNew();
      });
    };
  }

  protected override void PrepareExecutionInternal(Transform source)
  {
    base.PrepareExecutionInternal(source);
    // Points without CameraAnimationData keep the current camera size.
    var data = source.GetComponent<CameraAnimationData>();
    if (data)
    {
      cameraSizeAnimator.SetAnimationData(data);
      cameraSizeAnimator.Execute();
    }
  }

  protected override void FastForwardInternal(object parameter)
  {
    base.FastForwardInternal(parameter);
    cameraSizeAnimator.FastForward();
  }

  /// <summary>
  /// Example: with forward (0,0,1) the offset is (0,0,-40), so a point at (5,0,0) puts the camera
  /// at (5,0,-40).
  /// </summary>
  protected override Vector3 CalcOffset()
  {
    return Camera.main.transform.forward*zOffset;
  }
}
