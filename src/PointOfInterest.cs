/*
 * Camera target placed in the scene. It keeps one camera position and orthographic size for wide
 * screens and another pair for tall ones, and picks the matching pair whenever the screen
 * resolution changes. On updateCam it places the main camera, an optional child frustum camera,
 * the background holder and a fog object relative to itself. CameraAnimator moves between these
 * points in name order.
 */
using System;
using UnityEngine;
using System.Linq;

public class PointOfInterest: EditorSelectionReceiver
{
  /// <summary>
  /// Marks a position as unset; Awake replaces it with the object's current position.
  /// </summary>
  private static readonly Vector3 notSettedPos = Vector3.one*1000;
  public float cameraSize = 10;
  public float cameraDist = CameraAnimator.zOffset;
  public Transform fog;

  public float fogHeightDelta;

  [UnityEngine.SerializeField]
  private Vector3 posTall = notSettedPos;
  [UnityEngine.SerializeField]
  private Vector3 posSquare = notSettedPos;
  [UnityEngine.SerializeField]
  private float cameraSizeTall,cameraSizeSquare;

  private Camera cam;
  private Camera frustumcam;
  private Transform bgholder;
  CameraAnimationData animationData;
  /// <summary>
  /// Starts as (0,0), so the first resolution check applies a pair unless the resolution also reads
  /// (0,0).
  /// </summary>
  Vector2 currResolition;
  const float fogHorDelta = -16.8f;

  public static PointOfInterest[] PointsOfInterestSorted()
  {
    var pois = UnityEngine.Object.FindObjectsOfType<PointOfInterest>();
    if (pois.Length>9)
    {
      Debug.LogError("points count > 9. Need to implement string comparer");
    }
    // This alphanumeric name order decides the order in which CameraAnimator visits the points.
    Array.Sort<PointOfInterest>(pois,(p1,p2)=>Utils.AlphanumericCompare(p1.name,p2.name));
    return pois;
  }

  public void Awake()
  {
    cam = Camera.main;

    var bgholderObj = GameObject.Find("bg holder");
    if (bgholderObj)
    {
      bgholder = bgholderObj.transform;
    }

    if (!bgholder) {
      Debug.LogError("no bg holder "+Utils.LoadedSceneName());
    }
    this.frustumcam = GetFrustumCam();
    animationData = GetComponent<CameraAnimationData>();

    var currentSize = cam.orthographicSize;
    if (cameraSizeTall==0)
    {
      this.Log("restoring tall size");
      cameraSizeTall = currentSize;
    }
    if (cameraSizeSquare==0)
    {
      this.Log("restoring square size");
      cameraSizeSquare = currentSize;
    }
    if (posTall==notSettedPos)
    {
      posTall = transform.position;
    }
    if (posSquare==notSettedPos)
    {
      posSquare = transform.position;
    }
    checkResolutionChange();
  }

  public Camera GetFrustumCam()
  {
    // Returns the first camera among the children, inactive ones included and this object
    // excluded.
    return this.ComponentsInChildrenX<Camera>(includeInactive:true, recursive:true, includeSelf:false).FirstOrDefault();
  }

  private void checkResolutionChange()
  {
    var currentResolution = Utils.ScreenResolutionFloat();
    if (this.currResolition!=currentResolution)
    {
      currResolition = currentResolution;
      // The chosen size is also written into CameraAnimationData, so the camera animator zooms to
      // the size for the current orientation.
      var wide = isWide();
      cameraSize = wide?cameraSizeSquare:cameraSizeTall;
      transform.position = wide?posSquare:posTall;
      if (animationData)
      {
        animationData.destValue = cameraSize;
      }
    }
  }


  public void updateCam(bool updateBg = true)
  {
    if (cam==null)
    {
      cam = Camera.main;
    }

    checkResolutionChange();
    var p = transform.position;

    // The point's current position and size are saved back into the slot for the current
    // orientation, so edits made in one orientation don't overwrite the other.
    if (isWide())
    {
      cameraSizeSquare = cameraSize;
      posSquare = p;
    }
    else
    {
      cameraSizeTall = cameraSize;
      posTall = p;
    }
    var camParent = cam.transform.parent;
    if (camParent)
    {
      // The camera's parent sits cameraDist along its own forward from the point; the default of
      // -40 puts it 40 units behind.
      camParent.position = p + camParent.forward*cameraDist;
    }
    cam.transform.rotation = transform.rotation;
    cam.transform.localPosition = Vector3.zero;
    cam.orthographicSize = cameraSize;
    if (frustumcam)
    {
      frustumcam.CopyFrom(cam);
    }
    if (updateBg && bgholder)
    {
      // Deferred one frame. The holder ends up farClipPlane minus 20 ahead of the camera, for
      // example 980 units for a far plane of 1000.
      Task.WaitForNumOfFrames(1, () =>
      {
        var t = cam.transform;
        bgholder.position = t.position + t.forward * (cam.farClipPlane - 20);
      });
    }

    if (fog)
    {
      var camTransform = cam.transform;
      fog.CopyFrom(camTransform);
      // Example: a size of 10 and a fogHeightDelta of 2 put the fog 12 units below the camera
      // centre, 7 units ahead and 16.8 units to its left. It is then turned to face along the
      // camera's right axis.
      fog.position += -camTransform.up*(cam.orthographicSize+fogHeightDelta)+camTransform.forward*7+camTransform.right*fogHorDelta;
      fog.rotation = Quaternion.LookRotation(camTransform.right, fog.up);
    }
  }

  public static GameObject FindExistingFog()
  {
    return GameObject.Find("fog");
  }

  private bool isWide()
  {
    // Square screens count as wide.
    return Screen.width>=Screen.height;
  }
}
