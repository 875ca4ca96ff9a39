/*
 * After game init, compares this build's version with the latest version reported by the server.
 * If the build is older, it shows a modal window with later and update buttons, where update opens
 * the app store page. The check runs only for registered users and is skipped once the prompt has
 * been shown.
 */
using System;
using UnityEngine;

public class VersionChecker : MonoBehaviour
{
  protected void Awake()
  {
    Singleton<GameController>.Instance.OnInitFinished += () =>
    {
      // shown is static, so it is shared by every VersionChecker and keeps its value across scene
      // loads within a run.
      if (InvitationModel.Registered && !shown)
      {
        var currentVersion = ProjectSettings.GetVersionStr();
        var lastVersion = ServerSettings.Data.version.Get();
        Version cv, lv;
        if (Utils.TryParseVersion(currentVersion, out cv) && Utils.TryParseVersion(lastVersion, out lv))
        {
          // Uses System.Version ordering, so 1.2 counts as lower than 1.10.
          if (cv < lv)
          {
            RateUsWindowController.CheckInternetConnectionAndDoDelayed(0.5f, () =>
            {
              // Set only when the window is actually shown, inside the delayed callback.
              shown = true;
              ModalWindowController.Show(Loc.Trans("new_ver"), new ButtonData[]
              {
                new ButtonData(Loc.Trans("later"), null),
                new ButtonData(Loc.Trans("update")
                  , PlatformSpecificServices.Impl.OpenAppInStore)
              });
            }, 4);
          }
        }
        else
        {
          Debug.LogError("cant parse current or last version: "+currentVersion+"; "+lastVersion+";");
        }
      }
      return;
    };
  }

  private static bool shown;
}
