// Stand-in of the GameAnalytics SDK: events are queued and printed one a line on submit.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GA
{
    public static class SettingsGA
    {
        public static string GameKey, SecretKey, CustomUserID, Build;

        public static void SetKeys(string gameKey, string secretKey)
        {
            GameKey = gameKey;
            SecretKey = secretKey;
        }

        public static void SetCustomUserID(string id) { CustomUserID = id; }
    }

    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName) { GA_Queue.Add("GA design: " + eventName); }

            public static void NewEvent(string eventName, float value)
            {
                GA_Queue.Add("GA design: " + eventName + " " + value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static class Business
        {
            public static void NewEvent(string eventName, string currency, int amount)
            {
                GA_Queue.Add("GA business: " + eventName + " " + amount + " " + currency);
            }
        }
    }
}

public static class GA_Queue
{
    static readonly List<string> queued = new List<string>();

    internal static void Add(string gaEvent) { queued.Add(gaEvent); }

    /// <summary>Prints the queued events, one a line, and empties the queue.</summary>
    public static void ForceSubmit()
    {
        foreach (var e in queued)
            Debug.Log(e);
        queued.Clear();
    }
}

/// <summary>The component of the GA_SystemTracker prefab; the queue needs nothing from it.</summary>
public class GA_SystemTracker : MonoBehaviour { }
