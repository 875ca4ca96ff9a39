using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// An object kept as XML (XmlSerializer, as string.TryDeserialize reads it) in PlayerPrefs. Value
/// is loaded once and then held, so changes made to it stay until the next SetValueAndSave; it is
/// null while nothing readable is saved.
/// </summary>
public class SaveableObject<T> where T : class
{
    readonly string key;
    T value;
    bool loaded;

    public SaveableObject(string key)
    {
        this.key = key;
    }

    public T Value
    {
        get
        {
            if (!loaded)
            {
                loaded = true;
                PlayerPrefs.GetString(key, string.Empty).TryDeserialize(out value);
            }
            return value;
        }
    }

    public void SetValueAndSave(T newValue)
    {
        value = newValue;
        loaded = true;
        var writer = new StringWriter();
        new XmlSerializer(typeof(T)).Serialize(writer, newValue);
        PlayerPrefs.SetString(key, writer.ToString());
        PlayerPrefs.Save();
    }
}
