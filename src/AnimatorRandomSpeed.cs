/*
 * Sets the attached Animator's playback speed to a random value from speedRange once, on Awake.
 */
using UnityEngine;

public class AnimatorRandomSpeed : ExtendedBehaviour
{
    public Range speedRange;

    protected void Awake()
    {
        Animator anim = GetComponent<Animator>();

        if (anim)
        {
            anim.speed = speedRange.Random();
        }
        else
        {
            Debug.LogError("no animator");
        }
    }
}
