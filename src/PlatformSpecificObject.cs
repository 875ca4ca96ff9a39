/*
 * Turns its GameObject and listed components on or off when it wakes, based on the device,
 * platform and project settings. AllowEnable picks one rule: desktop-only, mobile-only, or a
 * platform list that Exclude can invert and settings flags can veto. TrySetActive applies that
 * result.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlatformSpecificObject : MonoBehaviour
{
    public ExcludeOptions Option;
    public bool addMobilePlatfroms;
    public bool debugObject;
    public bool desktopOnly;
    public bool mobileOnly;
    public bool onlyEditMode;
    public bool externalLinkObject;
    public List<RuntimePlatform> Platforms = new List<RuntimePlatform>();
    public Behaviour[] controlledComponents = new Behaviour[0];

    public void Awake()
    {
        if (addMobilePlatfroms)
        {
            Debug.LogError("PlatformSpecificObject.addMobilePlatfroms can work not properly");
            // These are appended before the first check, so they count under both Include and
            // Exclude.
            Platforms.AddRange(new[]
			{
                RuntimePlatform.Android,
				RuntimePlatform.IPhonePlayer,
				RuntimePlatform.WP8Player,
                RuntimePlatform.BlackBerryPlayer
			});
        }
        // Awake always asks to activate, so AllowEnable alone decides the outcome.
        TrySetActive(true);
    }

    bool AllowEnable()
    {
        bool enable;

        // desktopOnly takes precedence over mobileOnly, and neither consults Platforms or the
        // settings.
        if (desktopOnly)
            enable = ShouldBeEnabledOnDesktop();
        else if (mobileOnly)
            enable = SystemInfo.deviceType != DeviceType.Desktop;
        else
        {
            // Matches either the build target from Utils or the actual runtime platform.
            enable = Platforms.Contains(Utils.TargetPlatform) || Platforms.Contains(Application.platform);

            // Inversion happens before the settings checks, which can only switch the object off.
            if (Option == ExcludeOptions.Exclude) enable = !enable;

            var settings = ScriptableObjectSingleton<ProjectSettings>.Instance;
            if (settings.Release && debugObject)
                enable = false;

            if (settings.ForChilds && externalLinkObject)
                enable = false;
        }
        return enable;
    }

    public void TrySetActive(bool active)
    {
        // Passing false always deactivates without evaluating the rules.
        active = active && AllowEnable();
        controlledComponents.ForEachX(c => c.enabled = active);
        gameObject.SetActive(active);
    }

    public static bool ShouldBeEnabledOnDesktop(bool desktopOnly = true)
    {
        var isDesktop = SystemInfo.deviceType == DeviceType.Desktop;
        // With desktopOnly false, this returns true on non-desktop devices.
        return desktopOnly == isDesktop;
    }
}
