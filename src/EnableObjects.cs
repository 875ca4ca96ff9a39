/*
 * Activates every non-null GameObject in objects when this component awakes.
 */
using UnityEngine;

public class EnableObjects : MonoBehaviour
{
    public GameObject[] objects;

    public void Awake()
    {
        objects.ForEachX(o =>
        {
            if(o)
                o.SetActive(true);
        });
    }
}
