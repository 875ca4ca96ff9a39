using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The level-scripting unit. Execute flips Completed and runs the event toward the new state:
/// after the delay PrepareExecution (false ends the run), InstantExecution (false ends it too), then
/// the coroutine ContinuousExecution. IsRunning covers the delay and the run; Finished is raised
/// when a run ends or is fast-forwarded (not when it is stopped or replaced by a new Execute).
/// The first step runs at once, as Unity's StartCoroutine does; the rest runs on the game's Task
/// (outliving the scene, so the run checks that the event still exists), so an inactive event
/// runs too.
/// </summary>
public class ScriptableEvent : MonoBehaviour, IConditional {
	public float delay;
	public float Speed = 1;
	public bool StartFromCompleted;
	/// <summary>Input is held off (GameController.SetInput) while the event runs.</summary>
	public bool lockInput;
	/// <summary>Off: Execute does nothing.</summary>
	public bool eventEnabled = true;
	public bool debug;

	[SerializeField]
	private bool completed;
	private bool inited, begun, inputLocked;
	private object parameter;
	private int runId;
	private Task task;

	public event Action Finished;
	public event Action StateChanged;

	public bool IsRunning { get; private set; }

	/// <summary>Setting the other state runs the event toward it.</summary>
	public virtual bool Completed {
		get { return completed; }
		set { ExecuteTo(value, delay, null, null); }
	}

	protected void Start() {
		Init();
	}

	protected void OnDestroy() {
		Stop();
	}

	/// <summary>
	/// Once only (Start calls it, so does the first Execute). StartFromCompleted executes the event
	/// and fast-forwards it unless doFastForwardOnStartFromCompleted() says no.
	/// </summary>
	public void Init() {
		if (inited) return;
		inited = true;
		InitInternal();
		if (StartFromCompleted && !completed) {
			Execute(this);
			if (doFastForwardOnStartFromCompleted()) FastForward();
		}
	}

	public void Execute(Object caller) {
		Execute(null, null, caller);
	}

	/// <summary>A null delay takes the event's delay field. A running event restarts toward the new state.</summary>
	public void Execute(float? delay = null, object parameter = null, Object caller = null) {
		Init();
		if (!eventEnabled) return;
		LogIfDebug(name + " executed by " + (caller ? caller.name : "[none]"), this);
		var id = ++runId;
		task.StopIfRunning();
		completed = !completed;
		this.parameter = parameter;
		begun = false;
		IsRunning = true;
		if (lockInput && !inputLocked) {
			inputLocked = true;
			GameController.SetInput(false, this);
		}
		if (StateChanged != null) StateChanged();
		if (id != runId) return;
		var run = this.run(delay ?? this.delay, id);
		if (run.MoveNext() && id == runId) task = new Task(rest(run));
	}

	/// <summary>Executes the event if its own state differs from the given one (so a Timer runs too).</summary>
	internal void ExecuteTo(bool state, float delay, object parameter, Object caller) {
		Init();
		if (completed != state) Execute(delay, parameter, caller);
	}

	private IEnumerator run(float delay, int id) {
		if (delay > 0) yield return new WaitForSeconds(delay);
		if (id != runId) yield break;
		begun = true;
		if (PrepareExecution() && id == runId && InstantExecution(parameter) && id == runId) {
			var e = ContinuousExecution(parameter).GetEnumerator();
			while (id == runId && this && e.MoveNext()) yield return e.Current;
		}
		// An event destroyed mid-run gives its input lock back but raises no Finished.
		if (id == runId) end(this != null);
	}

	private static IEnumerator rest(IEnumerator run) {
		do yield return run.Current; while (run.MoveNext());
	}

	/// <summary>Ends a run at once through FastForwardInternal (a pending run is begun first).</summary>
	public void FastForward() {
		if (!IsRunning) return;
		var id = ++runId;
		task.StopIfRunning();
		if (begun || PrepareExecution() && InstantExecution(parameter)) FastForwardInternal(parameter);
		if (id == runId) end(true);
	}

	/// <summary>Ends a run where it is.</summary>
	public void Stop() {
		if (!IsRunning) return;
		runId++;
		task.StopIfRunning();
		end(false);
	}

	private void end(bool finished) {
		IsRunning = false;
		task = null;
		if (inputLocked) {
			inputLocked = false;
			GameController.SetInput(true, this);
		}
		LogIfDebug(name + (finished ? " finished" : " stopped"), this);
		if (StateChanged != null) StateChanged();
		if (finished && Finished != null) Finished();
	}

	protected virtual void InitInternal() {
	}

	protected virtual bool doFastForwardOnStartFromCompleted() {
		return true;
	}

	protected virtual bool PrepareExecution() {
		return true;
	}

	protected virtual bool InstantExecution(object parameter) {
		return true;
	}

	protected virtual IEnumerable ContinuousExecution(object parameter) {
		yield break;
	}

	protected virtual void FastForwardInternal(object parameter) {
	}

	protected void LogIfDebug(string msg, Object context) {
		if (debug) Debug.Log(msg, context);
	}
}
