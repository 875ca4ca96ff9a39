using System;
using UnityEngine;

public static class WP8Helpers
{
    private static Action<Action> invokeOnUiThreadAction;

    /// <summary>
    /// Registers the delegate that marshals work onto the UI thread; a later call replaces it, and
    /// passing null makes InvokeOnUIThread log errors.
    /// </summary>
    public static void Init(Action<Action> _invokeOnUiThreadAction)
    {
        invokeOnUiThreadAction = _invokeOnUiThreadAction;
    }

    /// <summary>
    /// Runs a callback in the main (UI) thread.
    /// </summary>
    /// <param name="action">The callback to run.</param>
    public static void InvokeOnUIThread(Action action)
    {
        // Before Init runs, the callback is dropped and only an error is logged.
        if (invokeOnUiThreadAction != null)
        {
            invokeOnUiThreadAction(action);
        }
        else
        {
            Debug.LogError("invokeOnUiThreadAction == null");
        }
    }
}
