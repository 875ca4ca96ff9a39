/*
 * Forwards taps from the required TapGesture to the Tapped action with the screen position. It
 * does so only while GameController input is enabled and a handler is assigned.
 */
using TouchScript.Gestures;
using UnityEngine;
using System;

[RequireComponent(typeof(TapGesture))]
public class TapController : Singleton<TapController>
{

    public Action<Vector2> Tapped;

    protected override void init()
    {
        var tap = GetComponent<TapGesture>();

        // Without a gesture no handler is attached, so Tapped never fires.
        if (!tap)
            return;

        tap.Tapped += (sender, args) =>
        {
            if (Tapped != null && GameController.inputEnabled)
                Tapped(tap.ScreenPosition);
        };
    }
}
