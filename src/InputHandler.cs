using System;
using System.Linq;
using TouchScript.Gestures.Simple;
using UnityEngine;

/// <summary>
/// Hands the pan gesture's events on to the overrides while GameController.inputEnabled: a pan
/// that starts with input off is ignored, and a pan that has started always completes (so a
/// change it began ends).
/// </summary>
[RequireComponent(typeof(SimplePanGesture))]
public class InputHandler : MonoBehaviour
{
    /// <summary>What the pan drives; by default the first IFriend or IValueChangeable here or above.</summary>
    public MonoBehaviour receiver;

    protected SimplePanGesture panGesture;
    protected Vector3 panStartedWorldTransformCenter;
    bool panning;

    void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        if (!receiver)
            receiver = GetComponentsInParent<MonoBehaviour>().FirstOrDefault(m => m is IFriend || m is IValueChangeable);
        panGesture = GetComponent<SimplePanGesture>();
        panGesture.PanStarted += (sender, args) =>
        {
            if (!GameController.inputEnabled) return;
            panning = true;
            panStartedInternal(panGesture);
        };
        panGesture.Panned += (sender, args) =>
        {
            if (panning && GameController.inputEnabled) pannedInternal(panGesture);
        };
        panGesture.PanCompleted += (sender, args) =>
        {
            if (!panning) return;
            panning = false;
            panCompletedInternal(sender, args);
        };
    }

    protected virtual void panStartedInternal(SimplePanGesture panGesture)
    {
        panStartedWorldTransformCenter = panGesture.WorldTransformCenter;
    }

    protected virtual void pannedInternal(SimplePanGesture panGesture)
    {
    }

    protected virtual void panCompletedInternal(object sender, EventArgs args)
    {
    }
}
