/*
 * Drives the invite window: it shows the player's invite code, a row of lock images for keys
 * required versus collected, and share actions. initController subscribes to InvitationModel's key
 * counts and invite code, and OnDestroy removes the same handlers. When the available-key count
 * rises above the last acknowledged value, a modal message follows after 0.5 s and its OK button
 * saves the new count. Share, email and clipboard actions all build the same invite text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LockImages
{
	public Sprite Locked;
	public Sprite Unlocked;
}

[ExecuteInEditMode]
public class SelfCodeWindowController : WindowController<SelfCodeWindowController>
{
	public Color highlightColor = Color.white;
	public Image LockIndicator;
	public LockImages LockImages;
	public Text SelfReferalCode;
	public Text InfoLabel;

	public bool Blackberry;
	public bool WindowsPhone;
	public bool Android;
	public bool iOs;

	List<Image> lockIndicators;
	public bool updatefordebug;

	protected override void initController()
	{
		// LockIndicator is both the first entry and the template that extra indicators are cloned
		// from.
		lockIndicators = new List<Image> { LockIndicator };
		InvitationModel.KeysRequired.Changed += updateLockIndicators;
		InvitationModel.KeysAvaliable.Changed += updateLockIndicators;
		InvitationModel.KeysAvaliable.Changed += notifyAboutNewChapters;
		InvitationModel.InviteCode.Changed += setSelfReferralCode;
	}

	public override void OnDestroy()
	{
		InvitationModel.KeysRequired.Changed -= updateLockIndicators;
		InvitationModel.KeysAvaliable.Changed -= updateLockIndicators;
		InvitationModel.KeysAvaliable.Changed -= notifyAboutNewChapters;
		InvitationModel.InviteCode.Changed -= setSelfReferralCode;
	}

	void setSelfReferralCode(string code)
	{
		SelfReferalCode.text = code;
		SelfReferalCode.ForceUiRecalc();
	}

	public override void OnSetOpened(bool opened)
	{
		base.OnSetOpened(opened);
		if (opened)
		{
			updateInfoLabel(ServerSettings.Data.AvailablePlatforms);
		}
	}

	void updateInfoLabel(int availablePlatforms)
	{
		// Unregistered users get no update, so InfoLabel keeps its previous text.
		if (!InvitationModel.Registered)
		{
			return;
		}

		// Each enum name counts as one bit, and a set bit i adds the name of enum value i, e.g. 5
		// (binary 101) gives values 0 and 2.
		int count = Enum.GetNames(typeof(AvailablePlatforms)).Length;
		var list = new List<string>();
		for (int i = 0; i < count; i++)
		{
			int value = 1 << i;
			if ((value & availablePlatforms) == value)
			{
				var platform = (AvailablePlatforms)i;
				list.Add(platform.ToString());
			}
		}

		var sb = new StringBuilder(Loc.Trans("ask_friends"));
		sb.Replace("{0}", InvitationModel.KeysLeft.ToString().AddTags(highlightColor, true));
		// The label shows the reward chapter minus one, e.g. a server keyRewardChapter of 3
		// displays 2.
		int chapter = ServerSettings.Data.keyRewardChapter - 1;
		sb.Replace("{1}", chapter.ToString().AddTags(highlightColor, true));
		InfoLabel.text = sb.ToString();
	}

	public void ShareOnBbm()
	{
		share(SocialPlatform.Bbm);
	}
	
	public void ShareOnFacebook()
	{
		share(SocialPlatform.Facebook);
	}

	public void ShareOnTwitter()
	{
		share(SocialPlatform.Twitter);
	}

	public void ShareOnEmail()
	{
		// Email uses the same title and body as the social shares, through the loading-window
		// antispam wrapper.
		antispam(() => PlatformSpecificServices.Impl.SendMail(getTitle(), getInviteMessage(), string.Empty));
	}

	void share(SocialPlatform platform)
	{
		antispam(() => PlatformSpecificServices.Impl.ShareText(platform, getTitle(), getInviteMessage()));
	}

	public static void antispam(Action action)
	{
		LoadingWindowController.Antispam(action);
	}

	static string getTitle()
	{
		return ScriptableObjectSingleton<ProjectSettings>.Instance.GameName + " gift key";
	}

	static string getInviteMessage()
	{
		var sb = new StringBuilder(Loc.Trans("invite_message")).Append(" :)")
		.Append(Loc.Trans("code")).Append(": ").Append(InvitationModel.InviteCode.Value).Append("\n")
		.Append(Loc.Trans("get_evo_at")).Append(": ").Append(InvitationModel.domain);
		return sb.ToString();
	}

	static void notifyAboutNewChapters(int keysAvailabe)
	{
		var lastKeyNotification = Saves.LastKeyNotification;
		// The saved count changes only when OK is clicked, so any later value above it notifies
		// again.
		if (keysAvailabe > lastKeyNotification.Value)
		{
			string message;
			// Reaching exactly KeysRequired gives the all-keys message, and a smaller rise reports
			// the count and the last available chapter.
			if (keysAvailabe == InvitationModel.KeysRequired.Value)
			{
				message = Loc.Trans("all_keys_collected") + GetFullVersionWindowController.enjoyFullVersionMessage();
			}
			else
			{
				var sb = new StringBuilder(Loc.Trans("you_have_n_keys"));
				sb.SetTag(0, keysAvailabe.ToString()).SetTag(1, Chapter.LastAvailableChapterIndex().ToString());
				message = sb.ToString();
			}
			Task.DoDelayed(0.5f, () =>
			{
				ModalWindowController.Show(message, new ButtonData(Loc.Trans("ok"), () => lastKeyNotification.Value = keysAvailabe));
			});
		}
	}

	void updateLockIndicators(int dummy)
	{
		int keysRequired = InvitationModel.KeysRequired.Value;
		int keysAvailable = InvitationModel.KeysAvaliable.Value;
		// Clones only the shortfall, e.g. 1 indicator with 4 required adds 3, and extras past
		// keysRequired are hidden, not removed.
		for (int i = keysRequired - lockIndicators.Count; i > 0; --i)
		{
			lockIndicators.Add(LockIndicator.gameObject.Duplicate().GetComponent<Image>());
		}
		lockIndicators.ForEachX((image, index) =>
		{
			image.gameObject.SetActive(index < keysRequired);
			// The first keysAvailable indicators are unlocked, e.g. 2 of 4 gives two unlocked and
			// two locked.
			image.sprite = index < keysAvailable ? LockImages.Unlocked : LockImages.Locked;
		});
	}

	public void CopyToClipBoard()
	{
		UniPasteBoard.SetClipBoardString(getInviteMessage());
		ModalWindowController.Show(Loc.Trans("code_copied"));
	}
}
