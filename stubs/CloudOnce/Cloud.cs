// Stand-in of the CloudOnce cloud save and sign-in service: a local player signs in, the cloud copy is kept in PlayerPrefs.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Pribetor.CloudOnce.Internal;

namespace Pribetor.CloudOnce
{
    /// <summary>How a cloud value settles a new value against the stored one.</summary>
    public enum PersistenceType { Latest, Highest, Lowest }

    public static class Cloud
    {
        /// <summary>Raised once after each Initialize, on a later frame, when the cloud copy is loaded.</summary>
        public static event Action<bool> OnCloudLoadComplete;

        public static bool IsSignedIn { get; private set; }

        /// <summary>
        /// This stub ignores cloudSaveEnabled and autoCloudLoad and always reports a successful
        /// load one frame later, whereas CloudOnce's Initialize works through the platform's cloud
        /// service and can report a failed load.
        /// </summary>
        public static void Initialize(bool cloudSaveEnabled, bool autoSignIn, bool autoCloudLoad)
        {
            if (autoSignIn)
                SignIn();
            Task.WaitForNumOfFrames(1, () => {
                if (OnCloudLoadComplete != null)
                    OnCloudLoadComplete(true);
            });
        }

        public static void SignIn(bool autoCloudLoad = true, UnityAction<bool> callback = null)
        {
            // Sign-in here always succeeds at once, whereas in CloudOnce it goes through the
            // platform's game service and can fail.
            IsSignedIn = true;
            Debug.Log("Cloud: signed in as the local player");
            if (callback != null)
                callback(true);
        }

        public static class Storage
        {
            public static void Save() { PlayerPrefs.Save(); }
        }

        public static class Achievements
        {
            /// <summary>
            /// This stub only logs the state of each achievement, whereas CloudOnce shows the
            /// platform's achievements screen.
            /// </summary>
            public static void ShowOverlay()
            {
                foreach (var a in Provider.AllAchievements)
                    Debug.Log("Achievement " + a._internalID + ": " + (a.IsUnlocked ? "unlocked" : "locked"));
            }
        }

        public static class Provider
        {
            static UnifiedAchievement[] all;

            /// <summary>The game's generated achievements, in their declared order.</summary>
            public static UnifiedAchievement[] AllAchievements
            {
                get
                {
                    return all ?? (all = typeof(global::Pribetor.CloudOnce.Achievements)
                        .GetProperties(BindingFlags.Public | BindingFlags.Static)
                        .Select(p => (UnifiedAchievement)p.GetValue(null)).ToArray());
                }
            }
        }
    }

    /// <summary>Cloud values; the cloud copy lives in PlayerPrefs under "CloudOnce." + key.</summary>
    public static class CloudPrefs
    {
        public class CloudInt : IValue<int>
        {
            readonly string key;
            readonly PersistenceType persistenceType;
            readonly int defaultValue;

            public CloudInt(string key, PersistenceType persistenceType, int defaultValue)
            {
                this.key = "CloudOnce." + key;
                this.persistenceType = persistenceType;
                this.defaultValue = defaultValue;
            }

            public int Value
            {
                get { return PlayerPrefs.GetInt(key, defaultValue); }
                set
                {
                    var current = Value;
                    if (persistenceType == PersistenceType.Highest) value = Math.Max(current, value);
                    else if (persistenceType == PersistenceType.Lowest) value = Math.Min(current, value);
                    PlayerPrefs.SetInt(key, value);
                }
            }
        }

        public class CloudString : IValue<string>
        {
            readonly string key;
            readonly string defaultValue;

            public CloudString(string key, PersistenceType persistenceType, string defaultValue = "")
            {
                this.key = "CloudOnce." + key;
                this.defaultValue = defaultValue;
            }

            public string Value
            {
                get { return PlayerPrefs.GetString(key, defaultValue); }
                set { PlayerPrefs.SetString(key, value); }
            }
        }
    }
}

namespace Pribetor.CloudOnce.Internal
{
    public class UnifiedAchievement
    {
        public readonly string _internalID;
        public readonly string ID;

        public UnifiedAchievement(string internalID, string platformID)
        {
            _internalID = internalID;
            ID = platformID;
        }

        string key { get { return "CloudOnce.Achievement." + _internalID; } }

        public bool IsUnlocked { get { return PlayerPrefs.GetInt(key, 0) == 1; } }

        public void Unlock()
        {
            PlayerPrefs.SetInt(key, 1);
            Debug.Log("Achievement unlocked: " + _internalID);
        }
    }
}
