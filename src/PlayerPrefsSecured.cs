using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// PlayerPrefsX refs whose values are stored encrypted (Encryption.GetEncryption()) under a
/// password made of the device id, ProjectSettings.addToPassword_debug and the key itself. A value
/// that does not decrypt (edited, copied from another key or device) reads as the default.
/// </summary>
public static class PlayerPrefsSecured
{
    public static Ref<string> SaveableString(string key, string defaultValue, bool autosave = false)
    {
        return saveable(key, defaultValue, s => s, autosave);
    }

    public static Ref<int> SaveableInt(string key, int defaultValue = 0, bool autosave = false)
    {
        return saveable(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture), autosave);
    }

    public static Ref<bool> SaveableBool(string key, bool defaultValue, bool autosave = false)
    {
        return saveable(key, defaultValue, bool.Parse, autosave);
    }

    static Ref<T> saveable<T>(string key, T defaultValue, Func<string, T> parse, bool autosave)
    {
        return new Ref<T>(() =>
        {
            string plain;
            var stored = PlayerPrefs.GetString(key, string.Empty);
            return stored.Any() && Encryption.GetEncryption().TryDecrypt(stored, password(key), out plain) ? parse(plain) : defaultValue;
        }, v =>
        {
            PlayerPrefs.SetString(key, Encryption.GetEncryption().Encrypt(Convert.ToString(v, CultureInfo.InvariantCulture), password(key)));
            PlayerPrefsX.Save(autosave);
        });
    }

    static string password(string key)
    {
        return SystemInfo.deviceUniqueIdentifier + ProjectSettings.Instance.addToPassword_debug + key;
    }
}
