/*
 * Detects a run of numOfClicks left-mouse releases, each within interval seconds of the one
 * before, using a sliding array of release times. Done must be polled every frame, since a release
 * is only reported in its own frame.
 */
using UnityEngine;

public class MultipleClick
{
    private readonly int numOfClicks;

    private readonly float interval;

    private float[] clickTimes;

    public MultipleClick(int numOfClicks, float interval = 0.2f)
    {
        this.numOfClicks = numOfClicks;
        this.interval = interval;
        clearTimes();
    }

    public bool Done()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Shift the times left so the newest release lands in the last slot.
            for (var i = 0; i < clickTimes.Length - 1; i++)
                clickTimes[i] = clickTimes[i + 1];
            clickTimes[clickTimes.Length - 1] = Time.unscaledTime;

            for (var i = 0; i < clickTimes.Length; i++)
            {
                var t = clickTimes[i];
                // A zero slot means fewer releases have been recorded since the last reset.
                if (t == 0) return false;
                var n = i + 1;
                // With 3 clicks and interval 0.2, times 1.0, 1.1, 1.5 fail because 1.5 minus 1.1
                // is 0.4.
                if (clickTimes.IndexIsInRange(n) && clickTimes[n] - t > interval)
                    return false;
            }
            // Reset so the same releases cannot complete a second detection.
            clearTimes();
            return true;
        }
        return false;
    }

    private void clearTimes()
    {
        clickTimes = new float[numOfClicks];
    }
}
