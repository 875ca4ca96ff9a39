using UnityEngine;

/// <summary>
/// A settings asset loaded once from Resources under the type's name (e.g. "ProjectSettings").
/// </summary>
public class ScriptableObjectSingleton<T> : ScriptableObject where T : ScriptableObject
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<T>(typeof(T).Name);
                if (instance == null)
                {
                    Debug.LogError("no " + typeof(T).Name + " in Resources");
                }
            }
            return instance;
        }
    }
}
