/*
 * Shows a loading overlay that ignores the back button and throttles repeated actions. Antispam
 * runs an action, shows the overlay, and blocks further actions for two seconds.
 */
using System;
using UnityEngine;

public class LoadingWindowController : WindowController<LoadingWindowController> {
	
	public ScriptableEvent LoadingAnimation;
	
	protected override void initController() {
		window.respondToBackButton = false;
	}
	
	public override void OnSetOpened(bool opened) {
		LoadingAnimation.Completed = opened;
	}

	public static void OpenURLAntispam(string url, Action finished = null) {
		Antispam(() => ProjectSettings.OpenURL(url), finished);
	}
	
	public static void Antispam(Action action, Action finished=null) {
		Utils.AssignEmptyDelegateIfNull(ref finished);
		if (Singleton<LoadingWindowController>.HasInstance()) 
			Singleton<LoadingWindowController>.Instance.antispam(action, finished);
		else {
			// With no instance, the action and the finished callback run at once, with no
			// throttling.
			action();
			finished();
		}
	}
	
	private bool canDo = true;
	
	private void antispam(Action action, Action finished) {
		if (canDo) {
			Open();
			action();
			// Calls made during the two-second wait are only logged, and their finished callbacks
			// never run.
			canDo = false;
			Task.DoDelayed(2f, () => { 
				Hide();
				canDo = true;
				finished();
			});
		}
		else Debug.Log("cant press share");
	}
}
