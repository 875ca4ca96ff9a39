using UnityEngine;

/// <summary>
/// Refs over PlayerPrefs entries, read on every get (a reset of PlayerPrefs is seen at once).
/// autosave writes PlayerPrefs to disk on every set.
/// </summary>
public static class PlayerPrefsX
{
    public static Ref<int> SaveableInt(string key, int defaultValue, bool autosave = false)
    {
        return new Ref<int>(() => PlayerPrefs.GetInt(key, defaultValue), v => { PlayerPrefs.SetInt(key, v); Save(autosave); });
    }

    public static Ref<string> SaveableString(string key, string defaultValue, bool autosave = false)
    {
        return new Ref<string>(() => PlayerPrefs.GetString(key, defaultValue), v => { PlayerPrefs.SetString(key, v); Save(autosave); });
    }

    public static Ref<bool> SaveableBool(string key, bool defaultValue, bool autosave = false)
    {
        return new Ref<bool>(() => PlayerPrefs.GetInt(key, defaultValue.ToInt()) != 0, v => { PlayerPrefs.SetInt(key, v.ToInt()); Save(autosave); });
    }

    internal static void Save(bool autosave)
    {
        if (autosave)
        {
            PlayerPrefs.Save();
        }
    }
}
