/*
 * Shows tap feedback on nav points. DrawInnerTap records the target and picks the reachable or
 * unreachable effect. The next LateUpdate plays a sound and that effect once. Every frame,
 * LateUpdate keeps the effect 0.1 units above the target along its up axis. DrawOuterTap runs the
 * outer effect at once, and LateUpdate keeps it at the target's screen position.
 */
using UnityEngine;

public class TapIndication : Singleton<TapIndication>
{
	public ScriptableEvent TapInner, TapUnreachable, TapOuter;

	private bool reachable;
    private ScriptableEvent currInnerTap;
    private Transform innerTapTransform, outerTapTransform;

	private bool indicate;
	private float height = 0.1f;
	
    protected void Start()
    {
    }



	public void LateUpdate()
	{
        if (indicate)
        {
            indicate = false;
            SoundManager.Play(reachable ? Sounds.TapColored : Sounds.TapWhite, true);
            currInnerTap.Execute(0f, null, this);
			// Resetting here makes each new tap start as unreachable until a call reports
			// otherwise.
			reachable = false;
        }

        if (currInnerTap && innerTapTransform)
		{
			currInnerTap.transform.position = innerTapTransform.position + innerTapTransform.up * height;
			currInnerTap.transform.rotation = innerTapTransform.rotation;
		}
        
		if (outerTapTransform)
		    TapOuter.transform.PlaceAtScreenPos(outerTapTransform.position + outerTapTransform.up * height);
	}

    public void DrawInnerTap(NavPoint np, bool _reachable)
    {
	    if (np.InvisiblePoint) return;
		innerTapTransform = np.Root;
		// Several calls in one frame are OR-ed, so one reachable report is enough to choose the
		// colored effect and sound.
		reachable |= _reachable;
		currInnerTap = reachable ? TapInner : TapUnreachable;
        indicate = true;
    }

	public void DrawOuterTap(NavPoint np)
	{
		outerTapTransform = np.Root;
		TapOuter.Execute(0f, null, this);
	}
}
