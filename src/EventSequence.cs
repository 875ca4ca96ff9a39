using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its events in turn: each is brought to the sequence's own Completed state after its delay,
/// and the next waits until it has ended. The sequence runs until the last one ends.
/// FastForward brings all of them to that state at once. An empty list is made of the events on
/// the direct children, each with its own delay.
/// </summary>
public class EventSequence : ScriptableEvent {
	public List<EventAndDelay> eventsAndDelays = new List<EventAndDelay>();

	protected override void InitInternal() {
		base.InitInternal();
		if (eventsAndDelays.Count == 0) {
			for (var i = 0; i < transform.childCount; i++) {
				foreach (var e in transform.GetChild(i).GetComponents<ScriptableEvent>()) eventsAndDelays.Add(new EventAndDelay(e, e.delay));
			}
		}
	}

	protected override IEnumerable ContinuousExecution(object parameter) {
		foreach (var ed in eventsAndDelays.ToArray()) {
			var e = ed.Event;
			if (!e) continue;
			e.ExecuteTo(Completed, ed.delay, parameter, this);
			while (e.IsRunning) yield return null;
		}
	}

	protected override void FastForwardInternal(object parameter) {
		foreach (var ed in eventsAndDelays.ToArray()) {
			if (!ed.Event) continue;
			ed.Event.ExecuteTo(Completed, 0, parameter, this);
			ed.Event.FastForward();
		}
	}
}

[Serializable]
public class EventAndDelay {
	public ScriptableEvent Event;
	public float delay;

	public EventAndDelay(ScriptableEvent e, float delay) {
		Event = e;
		this.delay = delay;
	}
}
