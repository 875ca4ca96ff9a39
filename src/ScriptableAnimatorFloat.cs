using UnityEngine;

public class ScriptableAnimatorFloat : ScriptableAnimator<float> {
    protected override Ref<float> GetAnimationValue() {
		return null;
	}
	
	/// <summary>
	/// While StartValue is zero (as on a new animator) it sets DestValue, so each call moves the
	/// destination; else a zero DestValue makes it set StartValue. When both are nonzero it only logs.
	/// </summary>
	public void SetDestValue(float value) {
	    if (StartValue == 0) {
	        DestValue = value;
	    } else if (DestValue == 0) {
			StartValue = value;
	    } else {
			Debug.LogError("cant set animator value. Start: " + StartValue + "; Dest: " + DestValue);
	    }
	}
	
	protected override EaseFunc<float> getEaseFunc() {
		return Easer.Ease;
	}
}
