using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The game's coroutine task (not System.Threading.Tasks). It runs its IEnumerator on a hidden
/// runner object that survives scene loads, and starts at once: its first step runs on the next
/// frame. Running is true until the routine ends or is stopped.
///
/// The two bools:
/// - shouldPause (default true): the task holds still while the application is paused
///   (OnApplicationPause(true)) and goes on when it resumes; false keeps it stepping.
/// - stopOnNewCoroutineStart (default false): the task belongs to the scene it was started in and
///   stops when a new scene loads, before it could step into the new scene (walker moves, looks
///   and idles, endless spins and dampers, scene screens). A scene load takes effect at the end of
///   the frame, so a task that calls Application.LoadLevel and ends in the same step
///   (Level.LoadLevelCor) still finishes. Without the flag a task outlives scene loads (delays and
///   requests of the static models, e.g. InvitationModel's registration retry).
/// The statics' third positional bool is realtime: the delay or timeout counts Time.unscaledTime
/// rather than Time.time.
/// </summary>
public class Task
{
    /// <summary>
    /// The hidden persistent runner of every task.
    /// </summary>
    class TaskRunner : MonoBehaviour
    {
        public static bool paused;

        void OnApplicationPause(bool pause)
        {
            paused = pause;
        }
    }

    static TaskRunner runner;
    /// <summary>
    /// A plain object of the current scene; the load of a new scene destroys it.
    /// </summary>
    static GameObject sceneToken;
    static Task currentWait;

    readonly IEnumerator routine;
    readonly bool shouldPause, sceneBound;
    readonly GameObject scene;
    readonly TaskRunner host;
    bool running = true;

    public Task(IEnumerator routine, bool shouldPause = true, bool stopOnNewCoroutineStart = false)
    {
        this.routine = routine;
        this.shouldPause = shouldPause;
        if (runner == null)
        {
            var go = new GameObject("Task runner");
            Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TaskRunner>();
        }
        host = runner;
        sceneBound = stopOnNewCoroutineStart;
        if (sceneBound)
        {
            if (sceneToken == null)
            {
                sceneToken = new GameObject("Task scene token");
            }
            scene = sceneToken;
        }
        host.StartCoroutine(run());
    }

    public bool Running
    {
        get { return running && host != null && !(sceneBound && scene == null); }
    }

    public void Stop()
    {
        running = false;
    }

    IEnumerator run()
    {
        // The first step waits for the next frame, so a task can be stored before its routine runs.
        yield return null;
        try
        {
            while (Running)
            {
                if (shouldPause && TaskRunner.paused)
                {
                    yield return null;
                }
                else if (routine.MoveNext())
                {
                    yield return routine.Current;
                }
                else
                {
                    break;
                }
            }
        }
        finally
        {
            running = false;
        }
    }

    public static Task DoDelayed(float delay, Action action, bool realtime = false, bool shouldPause = true)
    {
        return new Task(delayed(delay, action, realtime), shouldPause);
    }

    /// <summary>
    /// Runs action once condition holds (checked at once, then every frame). With stopCurrent the
    /// wait replaces the one started before it with stopCurrent, if that still waits.
    /// </summary>
    public static Task WaitForCondition(Func<bool> condition, Action action, bool stopCurrent = true)
    {
        if (stopCurrent)
        {
            currentWait.StopIfRunning();
        }
        var task = new Task(waitForCondition(condition, action));
        if (stopCurrent)
        {
            currentWait = task;
        }
        return task;
    }

    public static Task WaitForNumOfFrames(int frames, Action action)
    {
        return new Task(waitForNumOfFrames(frames, action));
    }

    /// <summary>
    /// Waits for www; error gets www.error, or a timeout message when it has not finished within
    /// timeout seconds (ProjectSettings.wwwRequestTimeout when not given; game time and the wall
    /// clock both), or a failure forced by
    /// ProjectSettings.forceWWWRequestToFail_debug. Otherwise success gets the finished www.
    /// </summary>
    public static Task SendWWWRequest(WWW www, Action<WWW> success, Action<string> error, bool realtime = false, float timeout = -1)
    {
        var settings = ProjectSettings.Instance;
        return new Task(sendWWWRequest(www, success, error, realtime, timeout < 0 ? settings.wwwRequestTimeout : timeout, settings.forceWWWRequestToFail_debug));
    }

    static float now(bool realtime)
    {
        return realtime ? Time.unscaledTime : Time.time;
    }

    static IEnumerator delayed(float delay, Action action, bool realtime)
    {
        // At least one frame passes, as with WaitForSeconds(0).
        var start = now(realtime);
        do
        {
            yield return null;
        } while (now(realtime) - start < delay);
        action();
    }

    static IEnumerator waitForCondition(Func<bool> condition, Action action)
    {
        while (!condition())
        {
            yield return null;
        }
        action();
    }

    static IEnumerator waitForNumOfFrames(int frames, Action action)
    {
        for (var i = 0; i < frames; i++)
        {
            yield return null;
        }
        action();
    }

    static IEnumerator sendWWWRequest(WWW www, Action<WWW> success, Action<string> error, bool realtime, float timeout, bool forceFail)
    {
        // The request runs in real time while frames may be stepped faster: it also gets timeout
        // seconds of the wall clock.
        var start = now(realtime);
        var clock = Stopwatch.StartNew();
        while (!www.isDone && (now(realtime) - start < timeout || clock.Elapsed.TotalSeconds < timeout))
        {
            yield return null;
        }
        if (forceFail)
        {
            error("request forced to fail (forceWWWRequestToFail_debug)");
        }
        else if (!www.isDone)
        {
            error("request timed out after " + timeout + " s");
        }
        else if (!www.error.IsNullOrEmpty())
        {
            error(www.error);
        }
        else
        {
            success(www);
        }
    }
}
