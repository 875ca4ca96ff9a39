/*
 * Serializable holders for analytics keys: a bundle passes its game key and secret key to
 * GA.SettingsGA, and AnalyticsKeys groups one bundle per build kind or platform.
 */
using UnityEngine;

[System.Serializable]
public class AnalyticsKeysBundle
{
    [SerializeField]
    string gameKey;
    [SerializeField]
    string secretKey;

    public void Apply()
    {
        GA.SettingsGA.SetKeys(gameKey, secretKey);
    }
}


[System.Serializable]
public class AnalyticsKeys 
{
    public AnalyticsKeysBundle debug;
    public AnalyticsKeysBundle release;
    public AnalyticsKeysBundle wp8;
    public AnalyticsKeysBundle desktop;
    public AnalyticsKeysBundle android;
    public AnalyticsKeysBundle ios;
    public AnalyticsKeysBundle web;
}
