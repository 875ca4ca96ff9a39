/*
 * Picks the material to animate, then hands it to the subclass's createAnimatedValue, which builds
 * the float Ref. With collectInParent it uses the nearest MeshRenderer in the parents. Otherwise,
 * child renderers that use targetMaterial are moved onto one fresh copy of it. Failing those, the
 * Image on this object gets a copy of its material.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class ShaderAnimator : ScriptableAnimatorFloat {
	public bool collectInParent = true;
	public string propertyName;
	public Material targetMaterial;
	public bool useSharedMateriall = false;

	protected override Ref<float> GetAnimationValue() {
		Material animatedMaterial = null;
		if (collectInParent) {
		    var mr = GetComponentInParent<MeshRenderer>();
			if (mr) {
				// sharedMaterial is the asset shared by every user, while Renderer.material gives
				// this renderer its own instance.
				animatedMaterial = useSharedMateriall ? mr.sharedMaterial : mr.material;
			} else {
				Debug.LogError("no mr " + name, this);
			}
		} else if (targetMaterial) {
			// Only renderers whose shared material is the target are switched, so they all animate
			// together through one copy and other users keep the original.
			var meshes = GetComponentsInChildren<MeshRenderer>().Where(mr => mr.sharedMaterial == targetMaterial).ToArray();
			if (meshes.Any()) {
				// The copy gets a random numeric name suffix and keeps the original render queue.
				animatedMaterial = new Material(targetMaterial) {name = targetMaterial.name + UnityEngine.Random.Range(0, 10000)};
				animatedMaterial.renderQueue = targetMaterial.renderQueue;
				meshes.ForEachX(mr => mr.sharedMaterial = animatedMaterial);
			} else {
				var image = GetComponent<Image>();
				if (image) {
					var origMaterial = image.material;
					// An Image without a material leaves animatedMaterial null, and null is passed
					// on.
					if (origMaterial) {
						var newMaterial = Instantiate(origMaterial);
						newMaterial.renderQueue = origMaterial.renderQueue;
						newMaterial.name += UnityEngine.Random.Range(0, 10000);
						image.material = newMaterial;
						animatedMaterial = newMaterial;
					}
				} else {
					Debug.LogError("no image " + name, this);
				}
            }
		} else {
			Debug.LogError("no target material", this);
		}
		return createAnimatedValue(animatedMaterial);
	}

	protected abstract Ref<float> createAnimatedValue(Material animatedMaterial);
}
