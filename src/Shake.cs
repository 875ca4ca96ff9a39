/*
 * Shakes this object's local position while the event is completed and eases it back to rest
 * otherwise. Each execution picks by Completed and stops the other Task first. The shake records
 * the rest position and then keeps easing toward random offsets around it. ShakeData and
 * WorldAnimationData are serializable settings holders.
 */
using System;
using System.Collections;
using UnityEngine;
using TouchScript.Gestures;

[Serializable]
public class ShakeData {
	public float amplitude = .7f;
	public float frequency = 15;
}

[Serializable]
public class WorldAnimationData {
    public bool PlaySound;
    public ShakeType ShakeType;
    public ShakeData ShakeData;
    public float StartImpulseDuration = 1, FinishImpulseDuration = 0.5f;
}

public class Shake : ScriptableEvent {
	public ShakeData sd;
	public bool normGlobal;
	public EaserEase ease = EaserEase.InOutSine;

	private Task transformationTask, restoreTask;
	private Vector3 initialPos;

	protected override bool InstantExecution(object parameter) {
		if (Completed) {
			// A restore cut short puts the object back at rest first, so shaking starts from there.
			if (restoreTask.IsRunning()) transform.localPosition = initialPos;
			restoreTask.StopIfRunning();
			transformationTask = new Task(shake());
		} else {
			transformationTask.StopIfRunning();
			restoreTask = new Task(restore());
		}
	    return true;
	}

    public void SetData(ShakeData data) {
        sd = data;
    }

	private IEnumerator shake() {
		initialPos = transform.localPosition;
		while (true) {
			// The Vector2 offset cast to Vector3 has z of 0, so shaking stays in the local XY
			// plane. Its scale is amplitude/10, which is 0.07 for the default .7.
			var rndPos = Utils.RandomVector2()*sd.amplitude/10;
			foreach (var curr in lerpLocalPosition(initialPos + (Vector3) rndPos, true)) {
				yield return curr;
			}
			yield return null;
		}
	}

	private IEnumerator restore() {
		// Restoring eases back to the position recorded when the shake started.
		foreach (var curr in lerpLocalPosition(initialPos, false)) {
			yield return curr;
		}
	}

	private IEnumerable lerpLocalPosition(Vector3 to, bool normalizeSpeed) {
		var from = transform.localPosition;
		float speed = sd.frequency;
		// With normGlobal, shake moves divide speed by the distance to cover: frequency 15 over
		// 0.05 units gives 300. Restore passes false and keeps the plain frequency.
		if (normalizeSpeed && normGlobal) {
			speed /= Vector3.Distance(from, to);
		}
		foreach (float t in Easer.LerpToOne(speed, EaserEase.Linear)) {
			// LerpToOne is linear, so the chosen ease curve is applied only once, here.
			transform.localPosition = Easer.Ease(ease, from, to, t);
			yield return null;
		}
	}
}
