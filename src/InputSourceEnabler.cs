/*
 * On Awake, enables the TouchScript input source on the same object only if the desktop platform
 * check passes for desktopOnly, and logs an error when no source is attached.
 */
using TouchScript.InputSources;
using UnityEngine;

public class InputSourceEnabler : MonoBehaviour
{
    public bool desktopOnly;

    public void Awake()
    {
        var inp = GetComponent<InputSource>();
        if (inp)
        {
            inp.enabled = PlatformSpecificObject.ShouldBeEnabledOnDesktop(desktopOnly);
        }
        else
        {
            Debug.LogError("no input " + name, this);
        }
    }
}
