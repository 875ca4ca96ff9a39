using System;
using UnityEngine;

/// <summary>
/// Desktop services: sharing, mail and the store go through the browser; no platform limit on
/// chapters and no platform achievements (CloudWrapper keeps them).
/// </summary>
public class DesktopServices : PlatformSpecificServiceImpl
{
	public void Init()
	{
	}

	public void ShareText(SocialPlatform platform, string title, string text)
	{
		switch (platform)
		{
			case SocialPlatform.Facebook:
				ProjectSettings.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + escape(InvitationModel.domain) + "&quote=" + escape(text));
				break;
			case SocialPlatform.Twitter:
				ProjectSettings.OpenURL("https://twitter.com/intent/tweet?text=" + escape(text));
				break;
			default:
				// No web share for this platform: the text goes by mail.
				SendMail(title, text);
				break;
		}
	}

	public void SendMail(string subject, string body, string recipients = "")
	{
		ProjectSettings.OpenURL("mailto:" + recipients + "?subject=" + escape(subject) + "&body=" + escape(body));
	}

	public void ReviewAppInStore()
	{
		OpenAppInStore();
	}

	public void OpenAppInStore()
	{
		ProjectSettings.OpenURL("https://play.google.com/store/apps/details?id=" + ServerSettings.Data.AndroidAppId);
	}

	/// <summary>
	/// A lite build has no in-app price: its buy button leads to the store page instead.
	/// </summary>
	public bool ShowAppInStoreWhenBuyPressed()
	{
		return ScriptableObjectSingleton<ProjectSettings>.Instance.Lite;
	}

	public int LastAvailableChapterLimit()
	{
		return int.MaxValue;
	}

	public void UnlockAchievement(string id)
	{
		Debug.Log("achievement unlocked: " + id);
	}

	static string escape(string s)
	{
		return Uri.EscapeDataString(s ?? string.Empty);
	}
}
