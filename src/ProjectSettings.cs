/*
 * Project-wide settings asset reached as a singleton: build flags, version parts, game tuning
 * values, request timings, purchase options and debug-only settings. Static helpers derive
 * behaviour mainly from Release. In release builds purchases are always real, the debug-settings
 * getter logs an error, and analytics keys come from the android bundle instead of the debug one.
 * Version strings are built from majorVersions and minorVersion.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Options for non-release builds, read through ProjectSettings.DebugSettings.
/// </summary>
[Serializable]
public class DebugSettings
{
  [SerializeField]
  public bool useLocalHost;
  [SerializeField]
  public bool AllowLocReloadInEditor = true;
  [SerializeField]
  public bool androidIsLicensed;
  [SerializeField]
  public int openChapters_DEBUG;
}

/// <summary>
/// Holds Base64 text for the modulus and exponent of an Android license key.
/// </summary>
[Serializable]
public class AndroidSettings
{
  public string license_key_Modulus_Base64;
  public string license_key_Exponent_Base64;
}

public class ProjectSettings : ScriptableObjectSingleton<ProjectSettings>
{
  [SerializeField]
  public bool FullVersion;
  [SerializeField]
  public bool PaidWithTrial;
  [SerializeField]
  public bool Lite;
  [SerializeField]
  public bool ForChilds;
  [SerializeField]
  public bool Release = true;
  /// <summary>
  /// getVersion joins this with minorVersion to form the full version string.
  /// </summary>
  [SerializeField]
  public string majorVersions = "0.0.0";
  [SerializeField]
  public int minorVersion;

  [SerializeField]
  public string GameName;

  [SerializeField]
  public int GateLevel = 10;

  [SerializeField]
  public int KeyRewardChapter = 5;

  [SerializeField]
  public int ChaptersPerFriend = 1;

  [SerializeField]
  public AnalyticsKeys keysContainer;

  [SerializeField]
  public bool UseRealServer;

  [SerializeField]
  public bool RealIaps;
  [SerializeField]
  public bool AllowPurchaseMockup;

  [SerializeField]
  public float wwwRequestTimeout = 5;

  [HideInInspector]
  public  float levelFinishDelay = 0.5f;

  [SerializeField]
  public float wwwRequestRepeatRate=10f;

  [SerializeField]
  public int RateUsDelay_Debug = 10;

  [SerializeField]
  public IapWarningMode iapWarningMode;

  [SerializeField]
  public AndroidSettings androidSettings;

  [SerializeField]
  public float defaultFullVersionPrice = 2.99f;

  /// <summary>
  /// Kept private; other code reaches it through the static DebugSettings property.
  /// </summary>
  [SerializeField]
  DebugSettings debugSettings;

  [SerializeField]
  public List<string> ObjectsToIgnoreOnExport = new List<string>();

  [SerializeField]
  public List<string> ObjectsToDeleteOnClear = new List<string>();
  [SerializeField]
  public List<string> IgnorePrefabsOnDelete = new List<string>()
  {
    "np",
    "Handle rotatable",
    "Cassette"
  };
  [SerializeField]
  public string addToPassword_debug;
  [SerializeField]
  public bool forceWWWRequestToFail_debug;

  [SerializeField]
  public EaserEase[] easesToPrecalculate= new EaserEase[]
  {
  };

  public int storyLineLength = 25;

  [SerializeField]
  public float iapDelay = 1f;

  public string restoreCurrentLevelAs_DEBUG;

  public string WsaPfnForDebug;

  /// <summary>
  /// Logs an error in release builds but still returns the settings.
  /// </summary>
  public static DebugSettings DebugSettings
  {
    get
    {
      if (Instance.Release)
      {
        Debug.LogError("dont call DebugSettings in release");
      }
      return Instance.debugSettings;
    }
  }

  public static bool DebugMode
  {
    get
    {
      return !ProjectSettings.Instance.Release;
    }
  }

  public static bool IsChapterOpened_DEBUG(int chapter)
  {
    // In release the && stops before DebugSettings is read, so no error is logged. Example: in a
    // debug build with openChapters_DEBUG at 3, chapters up to 3 count as open.
    return DebugMode && chapter <= DebugSettings.openChapters_DEBUG;
  }

  public static bool UseRealIaps()
  {
    // Release always uses real purchases; otherwise the RealIaps flag decides.
    if (Instance.Release) return true;
    return Instance.RealIaps;
  }

  public static string GetVersionStr()
  {
    return Instance.getVersion();
  }

  public static Version GetVersion()
  {
    Version v;
    string versionStr = GetVersionStr();
    if (Utils.TryParseVersion(versionStr, out v))
    {
      return v;
    }
    else
    {
      Debug.LogError("cant parse version string: "+versionStr);
      return new Version("0.0.0.0");
    }
  }

  public static void OpenURL(string url)
  {
    // With ForChilds set, no URL is opened and only an error is logged.
    if (Instance.ForChilds)
    {
      Debug.LogError("cant open url coz forChilds");
    }
    else
    {
      url = Utils.ToUrlString(url);
      Application.OpenURL(url);
    }
  }

  private string getVersion()
  {
    return (majorVersions+"."+minorVersion).Replace("..",".");
  }

  /// <summary>
  /// Release builds apply the android key bundle; all other builds apply the debug bundle.
  /// </summary>
  public static void ApplyAnalyticsKeys()
  {
    var keys = Instance.keysContainer;
    var keysBundle = keys.debug;
    if (Instance.Release)
    {
      keysBundle = keys.android;
    }
    keysBundle.Apply();
  }
}
