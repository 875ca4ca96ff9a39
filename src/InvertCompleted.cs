/*
 * Runs with StartFromCompleted set. Each run sets the target's Completed to the opposite of its
 * own and waits while the target runs. Fast-forward does nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class InvertCompleted : ScriptableEvent {
	public void Awake() {
		StartFromCompleted = true;
		if (!target) {
			// With no target assigned, it falls back to the first other ScriptableEvent on this
			// GameObject.
			target = GetComponents<ScriptableEvent>().FirstOrDefault(e => e != this);
		}
	}
	
	[SerializeField]
	private ScriptableEvent target;

	protected override IEnumerable ContinuousExecution(object parameter) {
		target.Completed = !Completed;
		while (target.IsRunning) {
			yield return null;
		}
	}

	protected override void FastForwardInternal(object parameter) {
	}
}
