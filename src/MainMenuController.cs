/*
 * Drives the main menu. Once the full version is available, it completes the full-version button
 * event and hides the friend-code entry. After a code is accepted, it dims and locks the
 * friend-code entry. Achievement buttons are shown only when signed in to the cloud service or on
 * Android. Social links, achievements and the quit dialog go through the loading window's antispam
 * throttle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : WindowController<MainMenuController> {
	
	public float disabledAlpha = 0.65f;

	public ScriptableEvent DisableFullVersionButtonEvent;
	public CanvasGroup EnterFriendsCodeHolder;
	public Text         EnterFriendsCodeButtonLabel;
	
	public PlatformSpecificObject[] AchievementButtons = new PlatformSpecificObject[0];

	protected override void initController() {
		Products.FullVersionAvailable.Changed += updateButtons;
		InvitationModel.FriendsReferralCode.Changed += setupEnterCodeButton;
	}

	public override void OnDestroy() {
		Products.FullVersionAvailable.Changed -= updateButtons;
		InvitationModel.FriendsReferralCode.Changed -= setupEnterCodeButton;
	}
	
	public override void OnSetOpened(bool opened) {
		base.OnSetOpened(opened);
		if (opened) {
			// Evaluated on every open, so a change in sign-in state shows up the next time the
			// menu opens.
			var showAchievementButton = CloudWrapper.Impl.IsSignedIn() 
			                            || Utils.TargetPlatform == RuntimePlatform.Android;
			AchievementButtons.ForEachX(b => b.TrySetActive(showAchievementButton));
		}
	}

	private void updateButtons(bool fullVerAvailable) {
		DisableFullVersionButtonEvent.Completed = fullVerAvailable;
		EnterFriendsCodeHolder.gameObject.SetActive(!fullVerAvailable);
	}

	private void setupEnterCodeButton(string friendsCode) {
		// An empty code leaves the button unchanged, and nothing here re-enables it once locked.
		if (!friendsCode.IsNullOrEmpty()) {
			EnterFriendsCodeButtonLabel.text = Loc.Trans("code_accepted") + ": " + friendsCode;
			EnterFriendsCodeHolder.alpha = disabledAlpha;
			EnterFriendsCodeHolder.interactable = false;
		}
	}

	public void YoutubeChannel() {
		openUrl("https://www.youtube.com/channel/example-channel");
	}

	public void Twitter() {
		openUrl("https://twitter.com/example_studio");
	}

	public void FacebookGroup() {
		openUrl("https://www.facebook.com/groups/example_studio/");
	}

	public void Achievements() {
        LoadingWindowController.Antispam(() => { 
            // If not signed in, it signs in first and shows the overlay only when sign-in
            // succeeds.
            if (CloudWrapper.Impl.IsSignedIn()) showAchievementsOverlay();
            else CloudWrapper.Impl.SignIn(signed => { if (signed) showAchievementsOverlay(); });
		});
	}
	
	private static void showAchievementsOverlay() { CloudWrapper.Impl.ShowAchievementsOverlay(); }
	
	private static void openUrl(string url) { LoadingWindowController.OpenURLAntispam(url); }
	
	public void QuitTheGame() {
		// The "no" button has no action and just closes the modal. The back button may also close
		// it.
		ModalWindowController.ShowAndAllowBackButtonClose(
			Loc.Trans("sure_quit"),new ButtonData(Loc.Trans("yes"), Application.Quit), new ButtonData(Loc.Trans("no"))
		);
	}
}
