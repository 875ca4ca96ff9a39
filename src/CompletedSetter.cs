using UnityEngine;

/// <summary>
/// Executing sets the target event's Completed to SetToCompleted (ToCompleted, ToUncompleted).
/// </summary>
public abstract class CompletedSetter : ScriptableEvent {
	public ScriptableEvent target;

	protected abstract bool SetToCompleted { get; }

	protected override bool InstantExecution(object parameter) {
		if (target) target.Completed = SetToCompleted;
		else Debug.LogError("no target", this);
		return true;
	}
}
