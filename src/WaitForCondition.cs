/*
 * Finishes once the condition reports Completed, polled once per yield. A missing condition logs
 * and finishes at once.
 */
using System.Collections;
using UnityEngine;

public class WaitForCondition : ScriptableEvent {
	public Condition condition;

	protected override IEnumerable ContinuousExecution(object parameter) {
		if (condition) {
			while (!condition.Completed) {
				yield return null;				
			}
		} else {
			Debug.LogError("condition == null");
		}
	}
}
