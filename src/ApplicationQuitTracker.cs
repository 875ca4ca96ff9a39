/*
 * Tracks application lifecycle for analytics. Init reads and clears a persisted first-launch flag,
 * so only the very first run sees firstLaunch as true. Quitting or pausing then reports the first
 * session's length and scene when on the first launch, notifies Level and flushes the analytics
 * queue.
 */
using System;
using UnityEngine;

public class ApplicationQuitTracker : PersistentSingleton<ApplicationQuitTracker>
{
    private Ref<bool> firstLaunchPlayerPrefs;

    /// <summary>
    /// Starts with an empty handler, so invoking OnPause needs no null check.
    /// </summary>
    public static event Action<bool> OnPause = (a)=>{};

    public static bool firstLaunch { get; private set; }
    public static bool quitting { get; private set; }


    protected override void Init()
    {
        // Defaults to true when nothing is stored; writing false right after means every later
        // launch reads false.
        firstLaunchPlayerPrefs = PlayerPrefsX.SaveableBool("firstLaunch", true, true);
        firstLaunch = firstLaunchPlayerPrefs.Value;
        firstLaunchPlayerPrefs.Value = false;
    }

    public void OnApplicationQuit()
    {
        quitting = true;
        reportApplicationQuitOrSuspend();
    }

    /// <summary>
    /// Listeners hear every pause and resume, but only a pause (true) reports, so several pauses in
    /// one session each send a report.
    /// </summary>
    public void OnApplicationPause(bool pause)
    {
        OnPause(pause);
        if (pause)
        {
            reportApplicationQuitOrSuspend();
        }
    }

    void reportApplicationQuitOrSuspend()
    {
        if (firstLaunch)
        {
            string eventName = "Quit";
            // Time.time is the seconds since startup, so this is the length of the first session
            // up to this quit or pause.
            GaWrapper.FloatParameter(eventName, "FirstSessionLength", Time.time, false);
            GaWrapper.StringParameter(eventName, "FirstQuitScene", Application.loadedLevelName, false);
        }

        Level.OnApplicationQuit();

        GA_Queue.ForceSubmit();
    }
}
