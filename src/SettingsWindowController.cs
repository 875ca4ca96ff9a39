/*
 * Binds the settings toggles to saved values: sound and music write SoundManager flags, and
 * save-battery writes a saved bool whose change sets the frame rate. The restore button is shown
 * only while the full version isn't available. Pressing it opens the loading window, waits 0.5 s,
 * and hides loading when the IAP restore calls back. Opening shows a version string with build
 * flags.
 */
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class SettingsWindowController : WindowController<SettingsWindowController>
{
	static readonly Ref<bool> SaveBattery = PlayerPrefsX.SaveableBool(nameof(SaveBattery), false, true);
	public Toggle SoundToggle;
	public Toggle MusicToggle;
	public Toggle SaveBatteryToggle;
	public Button RestorePurchasesButton;
	public Text VersionLabel;

	public Text PurchaseDateLabel;

	protected override void initController()
	{
		// Each toggle gets its stored value before its listener is attached, so this initial set
		// doesn't write back.
		SoundToggle.isOn = SoundManager.SoundEnabled.Value;
		SoundToggle.AddListenerX((bool soundEnabled) => SoundManager.SoundEnabled.Value = soundEnabled);

		MusicToggle.isOn = SoundManager.MusicEnabled.Value;
		MusicToggle.AddListenerX((bool musicEnabled) => SoundManager.MusicEnabled.Value = musicEnabled);

		SaveBattery.Changed += SetSaveBattery;
		SaveBatteryToggle.isOn = SaveBattery.Value;
		SaveBatteryToggle.AddListenerX((bool saveBattery) => SaveBattery.Value = saveBattery);

		Products.FullVersionAvailable.Changed += setupRestoreButton;
		RestorePurchasesButton.onClick.AddListener(RestorePurchases);
	}

	public override void OnSetOpened(bool opened)
	{
		if (opened)
		{
			string versionStr = "Version: " + ProjectSettings.GetVersionStr();
			var project = ScriptableObjectSingleton<ProjectSettings>.Instance;
			// Suffixes mark build flags, e.g. full version plus child mode gives "Version:
			// <ver>FC/<loc version>".
			if (project.FullVersion)
			{
				versionStr += "F";
			}
			if (project.PaidWithTrial)
			{
				versionStr += "T";
			}
			if (project.ForChilds)
			{
				versionStr += "C";
			}
			VersionLabel.text = versionStr + "/" + Loc.Version;
		}
	}

	public override void OnDestroy()
	{
		SaveBattery.Changed -= SetSaveBattery;
		Products.FullVersionAvailable.Changed -= setupRestoreButton;
	}

	void setupRestoreButton(bool fullVerAvailable)
	{
		RestorePurchasesButton.gameObject.SetActive(!fullVerAvailable);
	}

	public static void SetSaveBattery(bool saveBattery)
	{
		// Battery saving caps rendering at 30 fps, otherwise 60.
		Application.targetFrameRate = saveBattery ? 30 : 60;
	}

	void RestorePurchases()
	{
		new Task(restorePurchasesCor());
	}

	IEnumerator restorePurchasesCor()
	{
		LoadingWindowController.Open();
		yield return new WaitForSeconds(0.5f);
		IAP.RestorePurchases(LoadingWindowController.Hide);
	}
}
