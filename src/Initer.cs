/*
 * Performs one-time app startup: screen orientation and sleep timeout, platform services, the
 * music controller and a disabled gyro, then game data, the invitation model, analytics and cloud
 * storage. The initedOnce flag makes repeated calls do nothing. In-app purchases are initialised
 * separately and are also guarded to run once.
 */
using UnityEngine;
using UnityEngine.Assertions;

public static class Initer {

	static bool initedOnce = false;
	static bool iapInited = false;

	public static void InitOnce() {
		if (!initedOnce) {
			SettingsWindowController.SetSaveBattery(false);
			Loc.Init ();
			var deviceType = SystemInfo.deviceType;
			ScreenOrientation orientation;
			// Desktop runs in landscape; every other device type, including Unknown, runs in
			// portrait.
			if (deviceType == DeviceType.Desktop) {
					orientation = ScreenOrientation.LandscapeLeft;
			}
			else {
					orientation = ScreenOrientation.Portrait;
					if (deviceType == DeviceType.Unknown) {
						Debug.LogError("unknown device type, using portrait: " + SystemInfo.deviceModel);
					}
			}
			Screen.orientation = orientation;
			Screen.sleepTimeout = 60;

			PlatformSpecificServices.Impl.Init();

			if ( !Object.FindObjectOfType<MusicController>() ) {
				Utils.InstantiatePrefab("MusicController", false);
			}
			else {
				Debug.Log("MusicController already in scene");
			}

			var gyro = Input.gyro;
			if (gyro != null) {
				gyro.enabled = false;
			}
			else {
				Debug.LogError("gyro == null");
			}

			Application.runInBackground = false;

			Layers.Init();
			Easer.Initialize();
			Math3d.Init();
			// Chapter fields must be populated, and Chapter.Init must create the savers, before
			// InvitationModel.Init runs. Its refresh path calls Chapter.IsOpened.
			Chapter.PopulateAllAdditionalFields();
			Singleton<DebugUtils>.CreateInstanceIfNone();
			Chapter.Init();

			Assert.raiseExceptions = false;

			InvitationModel.Init();

			Singleton<ApplicationQuitTracker>.CreateInstanceIfNone();

			GaWrapper.InitGa();
			CloudWrapper.Impl.Init();

			initedOnce = true;
		}
	}

	public static void InitIap() {
		if (!iapInited) {
			// The flag is set first, so any later call is skipped even if IAP.Init throws.
			iapInited = true;
			IAP.Init (new Products(), ProjectSettings.UseRealIaps(), ScriptableObjectSingleton<ProjectSettings>.Instance.iapDelay);
			IapWarningScreen.ShowIfNeeded();
		}
	}
}
