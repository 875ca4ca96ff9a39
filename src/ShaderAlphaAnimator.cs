/*
 * Animates the alpha of the material's main color. A null material gives a null Ref.
 */
using UnityEngine;

public class ShaderAlphaAnimator : ShaderAnimator {
    protected override Ref<float> createAnimatedValue(Material animatedMaterial) {
		if (!animatedMaterial) {
			return null;
		}
		return new Ref<float>(() => animatedMaterial.color.a, f => {
			// Color is a struct returned by value, so it is read, changed and assigned back.
			var color = animatedMaterial.color;
			color.a = f;
			animatedMaterial.color = color;
		});
	}
}
