/*
 * On Awake, sets its GameObject active or inactive from enableOnDevice, which defaults to false.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class TestObject : MonoBehaviour
{
    public bool enableOnDevice;
    public bool enableInEditor = true;

    void Awake()
    {
        setActive(enableOnDevice);
    }

    private void setActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
