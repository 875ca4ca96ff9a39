/*
 * On Awake, replaces this object's Movable subscriber list with every Movable found under target.
 * It logs an error if either target or the Movable is missing.
 */
using System.Linq;
using UnityEngine;

public class AutocollectSubscribers: MonoBehaviour
{
    public Transform target;

    public void Awake()
    {
        if (target)
        {
            Movable m = GetComponent<Movable>();
            if (m)
            {
                m.subscribers = target.ComponentsInChildrenX<Movable>(false, false, false).Cast<MonoBehaviour>().ToList();
                return;
            }
        }
        UnityEngine.Debug.LogError("no target or movable`");
    }
}
