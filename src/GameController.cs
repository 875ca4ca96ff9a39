using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One in each playable scene: starts what nothing else starts, in this order, once every object
/// of the scene has had its Awake and Start (so OnInitFinished subscribers are attached):
/// frame 1: nav points into the ConnectionsGenerator, every WorldPiece, the static connections,
/// the walkers, and the windows activated (SetActiveRecursiveUp);
/// frame 2 (the windows' own Start has run): Init of every IInitable, the WindowManager last,
/// OnInitFinished, then Level.OnStart() (which records this level as the last played).
/// </summary>
public class GameController : Singleton<GameController>
{
    public bool DrawDebugGizmos;
    /// <summary>Walker speed at which the walk animation plays at normal speed.</summary>
    public float walkerUnitSpeedForDebug = 10;

    public ConnectionsGenerator ConnectionsGenerator { get; private set; } = new ConnectionsGenerator();
    Walker[] walkers;
    /// <summary>The scene's walkers (found on first use, e.g. by a WalkerCommand's init, and again at init).</summary>
    public Walker[] Walkers { get { return walkers ?? (walkers = FindObjectsOfType<Walker>()); } }

    /// <summary>
    /// Stamp of the world's shape: it changes when a change begins or ends, on every frame while one
    /// is going on, and on every frame in which a nav point or the camera has moved otherwise (events
    /// animating the world, camera moves), so cached links and visibility (NavBoundary) go stale.
    /// </summary>
    public int WorldState { get; private set; }
    int changes;
    readonly List<Vector3> pose = new List<Vector3>();

    Action onInitFinished;
    bool initFinished;
    int initStep;

    /// <summary>A handler added after init has finished runs at once.</summary>
    public event Action OnInitFinished
    {
        add { if (initFinished) value(); else onInitFinished += value; }
        remove { onInitFinished -= value; }
    }

    #region input
    static readonly HashSet<object> inputLockers = new HashSet<object>();

    public static bool inputEnabled { get { return inputLockers.Count == 0; } }

    /// <summary>Input is on while no locker holds it off.</summary>
    public static void SetInput(bool enable, object locker)
    {
        if (enable) inputLockers.Remove(locker);
        else inputLockers.Add(locker);
    }
    #endregion

    public void BeginWorldChange()
    {
        changes++;
        WorldState++;
    }

    public void EndWorldChange()
    {
        if (changes > 0) changes--;
        else Debug.LogError("EndWorldChange without BeginWorldChange", this);
        WorldState++;
    }

    void Update()
    {
        if (worldMoved() || changes > 0) WorldState++;
        // Step 0 runs in the first Update, after the Start of every object of the scene.
        if (initStep == 0) initWorld();
        else if (initStep == 1) initWindowsAndLevel();
        else return;
        initStep++;
    }

    bool worldMoved()
    {
        var moved = false;
        var i = 0;
        Action<Vector3> check = v =>
        {
            if (i == pose.Count) pose.Add(v);
            else if (pose[i] == v) { i++; return; }
            else pose[i] = v;
            moved = true;
            i++;
        };
        if (ConnectionsGenerator.allNavPoints != null)
            ConnectionsGenerator.allNavPoints.Where(np => np).ForEachX(np => { check(np.Position); check(np.Normal); });
        var cam = Camera.main;
        if (cam) { check(cam.transform.position); check(cam.transform.forward); }
        return moved;
    }

    void initWorld()
    {
        ConnectionsGenerator.Init(FindObjectsOfType<NavPoint>());
        // Nested pieces too: each builds the list of its own nav points and pieces.
        FindObjectsOfType<WorldPiece>().ForEachX(wp => wp.InitWorldPiece());
        ConnectionsGenerator.BuildStaticConnectionsInStaticPoints();
        walkers = FindObjectsOfType<Walker>();
        walkers.ForEachX(w => w.InitWalker());
        sceneComponents<Window>().ForEachX(w => w.SetActiveRecursiveUp());
    }

    void initWindowsAndLevel()
    {
        var initables = sceneComponents<MonoBehaviour>().OfType<IInitable>().ToList();
        initables.Where(i => !(i is WindowManager)).ForEachX(i => i.Init());
        initables.OfType<WindowManager>().ForEachX(wm => wm.Init());
        initFinished = true;
        if (onInitFinished != null) onInitFinished();
        onInitFinished = null;
        // After the subscribers: MainSceneController reads the level played before this one.
        Level.OnStart();
    }

    /// <summary>Components of the scene's active roots, inactive children included.</summary>
    static List<T> sceneComponents<T>()
    {
        return FindObjectsOfType<Transform>().Where(t => t.parent == null)
            .SelectMany(t => t.GetComponentsInChildren<T>(true)).ToList();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // The scene is left: its windows and input lockers go with it.
        Window.OnDestroy();
        inputLockers.Clear();
    }
}
