using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A world piece the player turns (Rotatable) or slides (Draggable). Value is where it is meant to
/// be; its ValueDamper eases the transform there and drives the subscribers (scaled by their
/// Multiplier). A change is framed by BeginChange and EndChange: the links of its nav points break
/// while it moves and are rebuilt once it has snapped.
/// </summary>
public abstract class Movable : WorldPiece, IDampableValue
{
    /// <summary>The pieces it drives (as IDampableValue); they become dependant on it.</summary>
    public List<MonoBehaviour> subscribers = new List<MonoBehaviour>();
    /// <summary>Bounds of Value; equal bounds mean none.</summary>
    public float min, max;
    public bool cyclic;
    public bool doSmooth = true;
    public float multiplier = 1;
    public float smoothTime = 0.1f;

    protected ValueDamper damper;
    float currentValue;
    bool changing;
    Task snapTask;

    public float Value
    {
        get { return currentValue; }
        set { AddDelta(multiplier != 0 ? (value - currentValue) / multiplier : 0, false); }
    }

    public float Multiplier { get { return multiplier; } set { multiplier = value; } }
    public float Min { get { return min; } }
    public float Max { get { return max; } }
    public bool Cyclic { get { return cyclic; } }
    public bool DoSmooth { get { return doSmooth; } }
    /// <summary>Set on the subscribers of another Movable: they move only with it.</summary>
    public bool IsDependant { get; set; }

    void Start()
    {
        var dampables = subscribers.OfType<IDampableValue>().ToList();
        dampables.OfType<Movable>().ForEachX(m => m.IsDependant = true);
        SetCurrentPositionAsInitialInternal();
        currentValue = GetCurrentValue();
        damper = new ValueDamper(this, dampables, (v, delta) => UpdateTransform(damper.GetTransformValue(v)),
            smoothTime, null, min != max);
        damper.dampedValue = currentValue;
    }

    public void AddDelta(float delta, bool instant) { damper.AddDelta(delta, instant); }

    public float ClampDelta(float delta, bool norm) { return damper.ClampDelta(delta, norm); }

    public void AddDeltaButKeepTransform(float delta) { currentValue += delta; }

    public void AddDampedDelta(float delta) { damper.AddDampDelta(delta); }

    public override void BeginChange()
    {
        snapTask.StopIfRunning();
        if (changing) return;
        changing = true;
        base.BeginChange();
        subscribers.OfType<IChangeable>().ForEachX(s => s.BeginChange());
        damper.BeginDamp();
    }

    public override void EndChange()
    {
        if (!changing) return;
        changing = false;
        snapTask.StopIfRunning();
        // The transform reaches Value, also when a snap is cut short by a parent piece's change.
        damper.AddDampDelta(damper.ClampValue(Value) - damper.dampedValue);
        damper.EndDamp();
        base.EndChange();
        subscribers.OfType<IChangeable>().ForEachX(s => s.EndChange());
    }

    /// <summary>
    /// Sets Value to destValue, lets the transform ease there and then ends the change (begun here
    /// if it was not yet).
    /// </summary>
    public void snappToDestValue(float destValue)
    {
        BeginChange();
        Value = destValue;
        snapTask = new Task(snap(), false, true);
    }

    IEnumerator snap()
    {
        while (!IsDependant && Mathf.Abs(damper.ClampValue(Value) - damper.dampedValue) > 0.001f)
            yield return null;
        EndChange();
    }

    /// <summary>A swipe moves it one unit, forward or back as the swipe goes along its forward.</summary>
    public void PanStarted(Vector3 direction)
    {
        snappToDestValue(Mathf.Round(Value) + Mathf.Sign(Vector3.Dot(direction, transform.forward)));
    }

    protected abstract void UpdateTransform(float value);

    protected abstract float GetCurrentValue();

    protected virtual void SetCurrentPositionAsInitialInternal() { }

    protected virtual void ResetPositionToInitialInternal() { }

    protected virtual void ResetInitialPositionInternal() { }

    /// <summary>Level-building hooks for meshing cogs (Rotatable); nothing calls them at run time.</summary>
    protected virtual void setupCogMultiplier(Rotatable cog) { }

    protected virtual void setupCogOrientation(Transform p) { }
}
