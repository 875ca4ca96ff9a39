/*
 * Platform-specific services behind one interface: startup, sharing, mail, store pages and
 * reviews, achievements, and store and chapter settings.
 */
using System;

public interface PlatformSpecificServiceImpl
{
    void Init();
    void ShareText(SocialPlatform platform, String title, String text);
    void SendMail (string subject, string body, string recipients = "");
    void ReviewAppInStore ();
    void OpenAppInStore ();
    bool ShowAppInStoreWhenBuyPressed();
    int LastAvailableChapterLimit();
    void UnlockAchievement(string id);
}
