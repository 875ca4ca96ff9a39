/*
 * Opens the rate-us window at most once per session, when GameController's init-finished event
 * fires and the conditions hold, after an internet check and a delay. Opening fills the label with
 * the game name in the chosen color. Rate marks the session, increments the saved press count,
 * opens the store review and hides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateUsWindowController : WindowController<RateUsWindowController>
{
	static bool shownInThisSession;
	public Text WeHopeLabel;
	public Color color;
	public float delay = 0.5f;

	protected override void initController()
	{
		Singleton<GameController>.Instance.OnInitFinished += onLevelStarted;
	}

	public override void OnSetOpened(bool opened)
	{
		if (opened)
		{
			WeHopeLabel.text = Loc.Trans("we_hope_you_enjoy").SetTag(0, ScriptableObjectSingleton<ProjectSettings>.Instance.GameName.AddTags(color)).SetTagColor(1, color);
		}
	}

	public void onLevelStarted()
	{
		var level = Level.currentLevel;
		// Requires the main level, no child mode, play time past the server delay, no earlier
		// showing this session, and a saved press count below 1.
		if (level == Level.MainLevel && !ScriptableObjectSingleton<ProjectSettings>.Instance.ForChilds && Time.time >= ServerSettings.Data.rateUsDelay && !shownInThisSession && Saves.RateUsPressedCount.Value < 1)
		{
			shownInThisSession = true;
			CheckInternetConnectionAndDoDelayed(delay, Open);
		}
	}

	public static void CheckInternetConnectionAndDoDelayed(float delay, Action action, float timeout = 4)
	{
		if (action == null)
		{
			Debug.LogError("action is null");
			return;
		}
		float checkStarted = Time.time;
		Utils.CheckInternetConnection("www.google.com", result =>
		{
			if (result)
			{
				float elapsed = Time.time - checkStarted;
				// Time spent on the check counts toward the delay: a 0.5 s delay after a 0.2 s
				// check waits 0.3 s more, and longer checks clamp to 0. A failed check never runs
				// the action.
				delay = Mathf.Clamp(delay - elapsed, 0, float.PositiveInfinity);
				Task.DoDelayed(delay, action);
			}
		}, timeout);
	}

	public void Rate()
	{
		shownInThisSession = true;
		Saves.RateUsPressedCount.Value++;
		ReviewAppInStore();
		Hide();
	}

	public void ReviewAppInStore()
	{
		if (ScriptableObjectSingleton<ProjectSettings>.Instance.ForChilds)
		{
			Debug.LogError("ForChilds but triend to open rate us link!");
		}
		else
		{
			LoadingWindowController.Antispam(PlatformSpecificServices.Impl.ReviewAppInStore, () => ModalWindowController.Show(Loc.Trans("review_thanks")));
		}
	}
}
