/*
 * After the inherited delay, executes the target with itself as parameter, lets one yield pass,
 * then fast-forwards the target.
 */
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class FastForwarder : ScriptableEvent {
	public ScriptableEvent target;

	protected override IEnumerable ContinuousExecution(object parameter) {
		yield return new WaitForSeconds(delay);
		target.Execute(this);
		yield return null;
		target.FastForward();
	}

	/// <summary>
	/// Returning false opts this event out of fast-forwarding when started from completed.
	/// </summary>
	protected override bool doFastForwardOnStartFromCompleted() {
		return false;
	}
}
