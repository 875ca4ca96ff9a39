/*
 * Scrubs the single clip of a legacy Animation in the children by writing its normalized time.
 * DestValue is set to 1 on Awake.
 */
using UnityEngine;
using TouchScript.Gestures;

public class ScriptableLegacyAnimator : ScriptableAnimatorFloat {
    public void Awake() {
        DestValue = 1;
    }

    protected override Ref<float> GetAnimationValue() {
        var animComp = GetComponentInChildren<Animation>();
        // Any other clip count logs an error and returns null.
        if (animComp && animComp.GetClipCount() == 1) {
            animComp.Play();

            foreach (AnimationState animationState in animComp) {
                // Playing and then setting speed 0 freezes the clip, so only the written
                // normalizedTime moves it. The loop returns on the first state.
                animationState.speed = 0;
				return new Ref<float>(()=>animationState.normalizedTime, f=>animationState.normalizedTime = f);;
            }
        }
        Debug.LogError("no animation component or not one animation");
        return null;
    }
}
