/*
 * Sells the full version. Unless the project is paid with trial, it requests the store price and
 * shows it on the price label. Pressing buy either opens the store page or starts an in-app
 * purchase, depending on the platform. The IAP callbacks are static and reach the live instance
 * through the singleton, so a response that arrives after the window is destroyed is only logged.
 * Until a price arrives, each localization change resets the label to the translated buy text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetFullVersionWindowController : WindowController<GetFullVersionWindowController> {

	public Button BuyButton;
	public Text PriceLabel;
	public CanvasGroup InviteFriendsHolder;

	protected override void initController() {
		if (!ScriptableObjectSingleton<ProjectSettings>.Instance.PaidWithTrial)
			IAP.GetPrice("ee_full_version", setPrice_static);
		BuyButton.onClick.AddListener(buy);
		InvitationModel.KeysRequired.Changed += keysRequiredChanged;
		Loc.State.Changed += updateLocalization;
	}

	public override void OnDestroy() {
		InvitationModel.KeysRequired.Changed -= keysRequiredChanged;
		Loc.State.Changed -= updateLocalization;
	}
	
	private bool priceReveived;
	
	/// <summary>
	/// Once a real price is shown, language changes no longer overwrite it.
	/// </summary>
	private void updateLocalization(int _ = 0) { if (!priceReveived) setPrice_internal(Loc.Trans("buy")); }
	
	private void keysRequiredChanged(int keysRequired) {
		// The invite-friends holder is hidden exactly when keysRequired equals 10.
		if (InviteFriendsHolder) InviteFriendsHolder.SetEnabledX(keysRequired != 10);
	}
	
	private static void setPrice_static(string price) {
		// An empty price is ignored, so the translated buy text stays on the label.
		if (price.Any())
			Singleton<GetFullVersionWindowController>.InvokeOnInstanceIfHasOne(i => {
				i.priceReveived = true;
				i.setPrice_internal(price);
			}, "GetFullVersionWindowController was destroyed when iap responded");
	}
	
	private void setPrice_internal(string price) {
		if (PriceLabel) PriceLabel.text = price;
		else Debug.LogError("PriceLabel == null; price: " + price);
	}
	
	private void buy() {
		if (PlatformSpecificServices.Impl.ShowAppInStoreWhenBuyPressed())
			LoadingWindowController.Antispam(PlatformSpecificServices.Impl.OpenAppInStore);
		else {
			// The button stays disabled and the loading window stays open until
			// processPurchaseResult_internal undoes both, whatever the result type.
			BuyButton.interactable = false;
			WindowController<LoadingWindowController>.Open();
			IAP.Purchase("ee_full_version", processPurchaseResult_static);
		}
	}
	
	private static void processPurchaseResult_static(PurchaseResult result) {
		Singleton<GetFullVersionWindowController>.InvokeOnInstanceIfHasOne(i => i.processPurchaseResult_internal(result),
			"GetFullVersionWindowController was destroyed when iap responded");
	}
	
	private void processPurchaseResult_internal(PurchaseResult result) {
		BuyButton.interactable = true;
		WindowController<LoadingWindowController>.Hide();
		string message = null;
		switch (result.Type) {
			case PurchaseResultType.Success:
				WindowController<GetFullVersionWindowController>.Hide();
				message = Loc.Trans("purchase_thanks") + " " + enjoyFullVersionMessage();
				break;
			// A cancellation leaves message null, so no modal is shown.
			case PurchaseResultType.UserCancelled:
				Debug.LogWarning("Purchase canceled");
				break;
			default:
				Debug.LogError("purchase failed: " + result);
				message = Loc.Trans("purchase_error");
				break;
		}
		if (message != null) ModalWindowController.Show(message);
	}

	public static string enjoyFullVersionMessage() { return Loc.Trans("enjoy_full_ver"); }
}
