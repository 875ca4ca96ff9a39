/*
 * Fills the inherited eventsAndDelays list by pairing each serialized event with the delay at the
 * same index, then runs the base initialization.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class EventSequenceObsolete : EventSequence {
	[SerializeField]
	protected ScriptableEvent[] events;
	
	[SerializeField]
	protected float[] delays;

	protected override void InitInternal() {
		// A missing or empty delays array becomes zero delays, one per event.
		if (delays == null || delays.Length == 0) {
			delays = new float[events.Length];
		}
		// On a length mismatch it logs and returns before base initialization runs.
		if (events == null || events.Length != delays.Length) {
			Debug.LogError("events == null || events.Length != delays.Length", this);
			return;
		}
		events.ForEachX((e, index) => {
			eventsAndDelays.Add(new EventAndDelay(e, delays[index]));
		});
		base.InitInternal();
	}
}
