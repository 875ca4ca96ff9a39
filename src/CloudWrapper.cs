/*
 * Routes cloud-saved values, achievements and sign-in through a swappable implementation held in
 * the static Impl. The base class keeps values in player prefs, records unlocked achievements
 * locally and reports sign-in as unavailable. CloudWrapperReal, which Impl holds by default, backs
 * the same calls with the CloudOnce library. Init fills AllAchievements, which the real
 * UnlockAchievement searches, so Init has to run first.
 */
using UnityEngine;
using Pribetor.CloudOnce;
using Pribetor.CloudOnce.Internal;
using PersistenceType = Pribetor.CloudOnce.PersistenceType;

public class CloudWrapper
{
    public static Pribetor.CloudOnce.Internal.UnifiedAchievement[] AllAchievements;

    public static CloudWrapper Impl = new CloudWrapperReal();

    /// <summary>
    /// Local unlocked flag per achievement id, so unlocks recorded earlier can be sent again on
    /// Init.
    /// </summary>
    static readonly VariableBoolSaver AchievementsSaver = new VariableBoolSaver("ach");

    /// <summary>
    /// The base version ignores persistenceType and keeps the value in player prefs only.
    /// </summary>
    public virtual IValue<int> CloudInt(string key, PersistenceType persistenceType, int defVal, bool autosave = true)
    {
        return PlayerPrefsX.SaveableInt(key, defVal, autosave);
    }

    public virtual IValue<string> CloudString(string key, PersistenceType persistenceType, string defVal = "", bool autosave = true)
    {
        return PlayerPrefsX.SaveableString(key, defVal, autosave);
    }

    public virtual void Init()
    {
        AllAchievements = Pribetor.CloudOnce.Cloud.Provider.AllAchievements;
        // Re-sends every achievement whose local flag is set; the call is virtual, so with the
        // real implementation it only unlocks achievements the provider still shows as locked.
        AllAchievements.ForEachX(a => {             
            string id = a._internalID;
            if(AchievementsSaver.GetValue(id))
            {
                UnlockAchievement(id);
            }
        });
    }

    protected virtual void save_internal()
    {

    }

    public virtual void UnlockAchievement(string id)
    {
        AchievementsSaver.SetValue(id, true);
        PlatformSpecificServices.Impl.UnlockAchievement(id);
    }

    public virtual void ShowAchievementsOverlay()
    {

    }

    public virtual bool IsSignedIn()
    {
        return false;
    }

    public virtual void SignIn(UnityEngine.Events.UnityAction<bool> callback)
    {
        Debug.LogError("Cant sign in on this platform: " + Utils.TargetPlatform);
        callback?.Invoke(false);
    }

    /// <summary>
    /// Static entry point forwarding to whichever implementation Impl holds; the base save_internal
    /// is empty.
    /// </summary>
    public static void Save()
    {
        Impl.save_internal();
    }
}

public class CloudWrapperReal : CloudWrapper
{
    /// <summary>
    /// Ignores autosave; the value lives in CloudOnce prefs under the given persistence type.
    /// </summary>
    public override IValue<int> CloudInt(string key, PersistenceType persistenceType, int defVal, bool autosave = true)
    {        
        return new Pribetor.CloudOnce.CloudPrefs.CloudInt(key, persistenceType, defVal);
    }

    public override IValue<string> CloudString(string key, PersistenceType persistenceType, string defVal = "", bool autosave = true)
    {
        return new Pribetor.CloudOnce.CloudPrefs.CloudString(key, persistenceType, defVal);
    }

    public override void Init()     
    {
        base.Init();
        // The handler is attached before Initialize and SignIn are called, so it is in place when
        // a load completes; only a successful load notifies Level.
        Pribetor.CloudOnce.Cloud.OnCloudLoadComplete += delegate (bool success)
        {
            if(success)
            {
                Level.OnCloudLoadComplete();
            }
        };
        Pribetor.CloudOnce.Cloud.Initialize(true, false, true);
        Pribetor.CloudOnce.Cloud.SignIn();
    }

    protected override void save_internal()
    {
        Pribetor.CloudOnce.Cloud.Storage.Save();
    }

    public override void UnlockAchievement(string id)
    {
        // Outside play mode nothing happens; unlike the base version, this override never writes
        // the local achievement flag.
        if (!Application.isPlaying)
            return;
        var ach = AllAchievements.FirstOrDefaultX(a=>a._internalID == id);			
        if (ach != null)
        {
            UnlockIfLocked(ach);	
        }
        else
        {
            Debug.LogError("ach == null: " + id);
        }
    }

    public override void ShowAchievementsOverlay()
    {
        Pribetor.CloudOnce.Cloud.Achievements.ShowOverlay();
    }

	static void UnlockIfLocked(Pribetor.CloudOnce.Internal.UnifiedAchievement ach)
    {
        if (!ach.IsUnlocked)
        {
            ach.Unlock();
        }
    }

    public override void SignIn(UnityEngine.Events.UnityAction<bool> callback)
    {
        Pribetor.CloudOnce.Cloud.SignIn(true, callback);
    }

    public override bool IsSignedIn()
    {
        return Pribetor.CloudOnce.Cloud.IsSignedIn;
    }
}
