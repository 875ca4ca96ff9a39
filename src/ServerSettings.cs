/*
 * Server-provided settings: an XML-serializable data class whose defaults come from
 * ProjectSettings, and a static holder that swaps in the copy carried by a user state when one is
 * present. The nested Version class keeps one version string per platform.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class ServerSettingsData
{
  /// <summary>
  /// Each XmlElement attribute names the XML element this field maps to.
  /// </summary>
  [XmlElement("BB10AppId")]
  public string BB10AppId;
  [XmlElement("WP8AppId")]
  public string WP8AppId;
  [XmlElement("AndroidAppId")]
  public string AndroidAppId="YOUR_ANDROID_APP_ID";
  [XmlElement("IOsAppId")]
  public string IOsAppId="YOUR_IOS_APP_ID";
  [XmlElement("AvailablePlatforms")]
  public int AvailablePlatforms = 1;
  /// <summary>
  /// These initializers read ProjectSettings.Instance each time an instance is built, so the
  /// settings asset must be available at that moment.
  /// </summary>
  [XmlElement("rateUsDelay")]
  public int rateUsDelay = ProjectSettings.Instance.RateUsDelay_Debug;
  [XmlElement("gateChapter")]
  public int gateChapter = ProjectSettings.Instance.GateLevel;
  [XmlElement("keyRewardChapter")]
  public int keyRewardChapter = ProjectSettings.Instance.KeyRewardChapter;
  [XmlElement("chaptersPerFriend")]
  public int chaptersPerFriend = ProjectSettings.Instance.ChaptersPerFriend;
  /// <summary>
  /// Price in hundredths: the default 2.99 becomes 299.
  /// </summary>
  [XmlElement("price")]
  public int price = (ProjectSettings.Instance.defaultFullVersionPrice*100).RoundToInt();
  [XmlElement("version")]
  public Version version = new Version();

  /// <summary>
  /// Inside this class, Version refers to this nested type, not System.Version.
  /// </summary>
  public class Version
  {
    [XmlElement("bb")]
    public string bb;
    [XmlElement("wp")]
    public string wp;
    [XmlElement("desktop")]
    public string desktop;
    [XmlElement("android")]
    public string android;
    [XmlElement("ios")]
    public string ios;

    /// <summary>
    /// Returns only the android entry, whatever the platform.
    /// </summary>
    public string Get()
    {
      return android;
    }

    public override string ToString()
    {
      return this.AllFieldsToSting();
    }
  }

  public override string ToString()
  {
    return this.AllFieldsToSting();
  }
}




public static class ServerSettings
{
  /// <summary>
  /// Built on first use of ServerSettings, so it also needs ProjectSettings.Instance at that
  /// moment.
  /// </summary>
  public static ServerSettingsData Data = new ServerSettingsData();

  public static void SetData(UserState userState)
  {
    // A null state or a missing serverSettings keeps the current Data.
    if (userState!=null)
    {
      var serverSettings = userState.serverSettings;
      if (serverSettings!=null)
      {
        Data = serverSettings;
      }
    }
  }
}
