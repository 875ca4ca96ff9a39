/*
 * Marks the Facebook-button event completed on BlackBerry and Windows Phone 8 targets. On every
 * other target it is marked not completed.
 */
using System.Linq;
using UnityEngine;


public class InviteFriendsWindowController : WindowController<InviteFriendsWindowController> {
	
	public ScriptableEvent DisableFacebookButtonEvent;

	protected override void initController() {
		var platformsWhereDisableFBButton = new[] {
			RuntimePlatform.BlackBerryPlayer, RuntimePlatform.WP8Player
		};
		DisableFacebookButtonEvent.Completed = platformsWhereDisableFBButton.Contains(Utils.TargetPlatform);
	}
}
