/*
 * Shows one button per available language, sorted by native name, with the current language
 * highlighted. Clicking a button switches the language behind the loading window. Button holders
 * are pooled in a list that is resized and refilled on every localization change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class LanguageSelectWindow : WindowController<LanguageSelectWindow> {
	public Transform LanguageButtonHolder;

	public Transform ButtonsHolder;

	private readonly List<Transform> buttonHolders = new List<Transform>();

	protected override void init() {
		// Placeholder children already in the scene are destroyed, so the pool starts empty.
		ButtonsHolder.Childs().ForEach(c => Destroy(c.gameObject));
		Loc.State.Changed += updateView;
	}

	public override void OnDestroy() {
		Loc.State.Changed -= updateView;
	}

	private void updateView(int _ = 0) {
		var availableCodes = Loc.GetLanguageCodes()
			.OrderBy(langCode => Loc.GetNativeLangName(langCode)).ToArray();
		// Resizes the pool to one holder per language, cloning LanguageButtonHolder under
		// ButtonsHolder as needed.
		Utils.ResizeGoList(buttonHolders, availableCodes.Length, LanguageButtonHolder, ButtonsHolder);
		availableCodes.ForEachX((lang, i) => {
			var button = buttonHolders[i].ComponentInChildrenX<ButtonX>();
			var label = button.label;
			label.text = Loc.GetNativeLangName(lang);
			var isActive = lang == Loc.Language;
			label.color = isActive ? Color.black : Color.white;
			// The sprite is picked by index from whether this is the active language.
			button.image.sprite = Singleton<ResourceManager>.Instance.ButtonSprites[isActive.ToInt()];
			var buttonClicked = button.onClick;
			// Holders are reused across rebuilds, so old listeners must be removed or a click
			// would fire earlier handlers too.
			buttonClicked.RemoveAllListeners();
			buttonClicked.AddListener(() => changeLang(lang));
		});
	}

	private void changeLang(string lang) {
		WindowController<LoadingWindowController>.Open();
		// The delays let the loading window appear before the language switch and stay half a
		// second after it.
		Task.DoDelayed(0.5f, () => {
			Loc.Language = lang;
			Task.DoDelayed(0.5f, WindowController<LoadingWindowController>.Hide);
		});
	}

	public void HelpWithTranslation() {
		LoadingWindowController.OpenURLAntispam(InvitationModel.domain + "translation");
	}
}
