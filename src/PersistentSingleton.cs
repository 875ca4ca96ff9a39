using UnityEngine;

/// <summary>
/// A Singleton that survives scene loads. The first instance is kept; a later one destroys its
/// own object at Awake. Init() runs once, on the kept instance.
/// </summary>
public abstract class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
{
    protected override void init()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        Init();
    }

    protected virtual void Init()
    {
    }
}
