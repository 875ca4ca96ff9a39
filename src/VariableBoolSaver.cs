using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A family of saved flags under one prefix, one PlayerPrefs entry per key ("prefix_key"); the key
/// is a chapter index or a name. Every set is written to disk at once.
/// </summary>
public class VariableBoolSaver
{
    readonly string prefix;

    public VariableBoolSaver(string prefix)
    {
        this.prefix = prefix;
    }

    public bool GetValue(object key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(fullKey(key), defaultValue.ToInt()) != 0;
    }

    public void SetValue(object key, bool value)
    {
        PlayerPrefs.SetInt(fullKey(key), value.ToInt());
        PlayerPrefs.Save();
    }

    string fullKey(object key)
    {
        return prefix + "_" + Convert.ToString(key, CultureInfo.InvariantCulture);
    }
}
