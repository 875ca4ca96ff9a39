/*
 * Exposes the float shader property named by propertyName on the chosen material as a Ref, using
 * its property ID. A null material or missing property logs and returns null.
 */
using UnityEngine;

public class ShaderPropertyAnimator : ShaderAnimator {
    protected override Ref<float> createAnimatedValue(Material animatedMaterial) {
        var id = Shader.PropertyToID(propertyName);
		if (animatedMaterial && animatedMaterial.HasProperty(id)) {
			return new Ref<float>(() => animatedMaterial.GetFloat(id), f => animatedMaterial.SetFloat(id, f));
        }
		Debug.LogError("animatedMaterial == NULL or has no property " + propertyName + transform.LogSceneAndHierarchy(), this);
		return null;
    }
}
