/*
 * Stretches a particle effect to cover its parent UI rectangle and places it in front of the main
 * camera, and does this only in play mode.
 */
using UnityEngine;
using Utils = global::Utils;

public class DustFitter : UILerper<ParticleSystem>
{
    protected override void recalculate()
    {
        if (Application.isPlaying)
        {
            // Story levels and the scene named "revive" get no dust, so the object deactivates
            // itself and stops there.
            if (Level.currentLevel != null && (Level.currentLevel.IsStoryLevel() || Level.currentLevel.sceneName == "revive"))
            {
                gameObject.SetActive(false);
                return;
            }

            var rt = GetComponent<RectTransform>();
            var parentRt = transform.parent.GetComponent<RectTransform>();
            var canvas = GetComponentInParent<Canvas>();

            if (rt && canvas && parentRt)
            {
                var rect = RectTransformUtility.PixelAdjustRect(parentRt, canvas);
                // Scale takes the parent's pixel-adjusted width and height; for example, a 1920 by
                // 1080 rect gives a scale of (1920, 1080, 1).
                rt.localScale = new Vector3(rect.width, rect.height, 1);

                var cameraTransform = Camera.main.transform;
                transform.position = cameraTransform.position + cameraTransform.forward * 5;
                var particles = GetComponent<ParticleSystem>();
                // Fast-forwarding lets the effect appear already running instead of starting
                // empty.
                if (particles)
                    particles.FastForward(20);
            }
        }
    }

}
