/*
 * At start, picks the point of interest that sets the camera's widest field of view and applies it
 * to the camera. Once game initialization finishes and one more frame passes, it detaches its own
 * canvas from the parent canvas and copies that canvas's settings, then switches the parent canvas
 * to world space.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class FOVController : MonoBehaviour
{
    public PointOfInterest maxFovPoint;

	void Start ()
    {
        var points = PointOfInterest.PointsOfInterestSorted();

        var setMaxFovAtStart = true;

        var count = points.Length;
	    if (count == 0)
        {
            Debug.LogError("no points of interest");
        }
	    else if (count > 1 && !maxFovPoint)
	    {
            Debug.LogError("poits count > 1 but maxFovPoint == null");
	    }
	    else if (count == 1)
	    {
		    // With exactly one point, that point becomes maxFovPoint and stays active. With
		    // several points and an assigned maxFovPoint, that point updates the camera and is
		    // then deactivated.
		    setMaxFovAtStart = false;
            maxFovPoint = points.FirstOrDefaultX();
		}

        
	    if (maxFovPoint)
        {
            maxFovPoint.updateCam(true);
            if(setMaxFovAtStart)
                maxFovPoint.gameObject.SetActive(false);
        }

        Singleton<GameController>.Instance.OnInitFinished += () =>
	    {
		    Task.WaitForNumOfFrames(1, () =>
			{
				var myCanvas = GetComponent<Canvas>();
				var parentCanvas = transform.parent.GetComponent<Canvas>();
				// worldPositionStays is true, so the canvas keeps its place when it moves up a
				// level. The copy is made before the parent changes render mode, so it takes the
				// parent's earlier settings.
				myCanvas.transform.SetParent(parentCanvas.transform.parent, true);

				myCanvas.CopyFromCanvas(parentCanvas);
				myCanvas.planeDistance = 0.5f;
				parentCanvas.renderMode = RenderMode.WorldSpace;
			});
	    };

    }
}
