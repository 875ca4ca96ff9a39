using System;
using UnityEngine;

/// <summary>
/// The scene's single T: the one that woke first, or the scene's one found on first use.
/// init() runs once, from Awake.
/// </summary>
public abstract class Singleton<T> : ExtendedBehaviour where T : MonoBehaviour
{
    static T instance;
    bool inited;

    public static T Instance
    {
        get
        {
            // A destroyed instance (the scene it lived in was unloaded) reads as null here.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static bool HasInstance()
    {
        return Instance != null;
    }

    public static T CreateInstanceIfNone()
    {
        if (!HasInstance())
        {
            instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return instance;
    }

    public static void InvokeOnInstanceIfHasOne(Action<T> action, string errorIfNone)
    {
        if (HasInstance())
        {
            action(instance);
        }
        else
        {
            Debug.LogError(errorIfNone);
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
        if (!inited)
        {
            inited = true;
            init();
        }
    }

    protected virtual void init()
    {
    }

    public virtual void OnDestroy()
    {
    }
}
