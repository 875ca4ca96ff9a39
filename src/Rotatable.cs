/*
 * Rotatable turns its transform about local z, one unit of value per 90 degrees, and can snap the
 * short way to a quarter-turn orientation. ValueDamper drives a Movable. AddDelta clamps a change
 * by the target's bounds and its subscribers', passes it down and moves the target's Value. A
 * coroutine then eases dampedValue toward Value at each end of frame. It sends each eased step to
 * the transform and, scaled, to the subscribers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Rotatable : Movable
{
    [SerializeField] private Quaternion initialRotation;
    public float orientation = 0.0f;

    #region base implementation
    override protected void UpdateTransform(float value)
    {
        // Value 1 is 90 degrees, so 2.5 gives 225.
        transform.localRotation = Quaternion.Euler(0, 0, value * 90);
    }
    override protected float GetCurrentValue()
    {
        // eulerAngles.z lies in [0, 360), so the result lies in [0, 4); a rotation of -90 reads
        // back as 3.
        return transform.localRotation.eulerAngles.z / 90;
    }
    #endregion

    public float GetOrientation()
    {
        // Value modulo 4 into [0, 4), negatives included: -1 gives floor(-0.25) = -1, then -1 + 4
        // = 3.
        int rotations = Mathf.FloorToInt(Value / 4.0f);
        return Value - rotations * 4;
    }

    public float GetAngleZ()
    {
        return transform.localEulerAngles.z;
    }

    public void SnappToOrientation(float destOrientation)
    {
        // Takes the short way: from orientation 3 to 0 the diff is -270, beyond 180, so 360 is
        // added, giving +90 and Value rises by 1.
        float diff = 90.0f * (destOrientation - GetOrientation());
        if (diff.Abs() > 180.0f)
        {
            diff -= Mathf.Sign(diff) * 360.0f;
        }
        // Restarts damping even during a change, where BeginChange returns early and would not.
        damper.BeginDamp();
        snappToDestValue(Value + (diff / 90));
    }

    override protected void SetCurrentPositionAsInitialInternal()
    {
        initialRotation = transform.localRotation;
    }

    override protected void ResetPositionToInitialInternal()
    {
        transform.localRotation = initialRotation;
    }

    override protected void ResetInitialPositionInternal()
    {
        initialRotation = Quaternion.identity;
    }

    protected override void setupCogMultiplier(Rotatable cog)
    {
        // (distance - 0.6) / 0.6, so a cog 1.8 units away gets 2.
        cog.Multiplier = ((cog.transform.position - transform.position).magnitude - 0.6f) / 0.6f;
    }
    protected override void setupCogOrientation(Transform p)
    {
        // The cog's forward follows this piece's forward, with up roughly opposite its current up.
        p.rotation = Quaternion.LookRotation(transform.forward, -p.up);
    }
}

#region impulse structs

[Serializable]
public class ValueDamper
{
    /// <summary>
    /// What the transform shows; trails the target's Value while damping.
    /// </summary>
    public float dampedValue;

    IDampableValue target;

    /// <summary>
    /// The constructor replaces this list with its argument, which may be null; each use checks for
    /// null.
    /// </summary>
    private readonly List<IDampableValue> subscribers = new List<IDampableValue>();

    Task dampTask;
    public float velocity;

    private readonly float smooth = 0.1f;
    /// <summary>
    /// Speed cap for SmoothDamp, 50 units per second unless given.
    /// </summary>
    Func<float> maxSpeed;

    Action<float, float> updateTransform;

    /// <summary>
    /// False means no bounds: values pass through, and a cyclic target logs an error.
    /// </summary>
    bool clamp;

    public ValueDamper(IDampableValue _target, List<IDampableValue> _subscribers,
                       Action<float, float> _updateTransform,
                       float _smooth = 0.1f, Func<float> _maxSpeed = null, bool clamp = true)
    {
        this.clamp = clamp;
        subscribers = _subscribers;
        updateTransform = _updateTransform;
        smooth = _smooth;
        if (_maxSpeed != null)
        {
            maxSpeed = _maxSpeed;
        }
        else
        {
            maxSpeed = () => 50;
        }
        
        target = _target;
    }

    /// <summary>
    /// A dependant target gets no coroutine; its driver pushes eased steps through AddDampDelta
    /// instead.
    /// </summary>
    public void BeginDamp()
    {
        velocity = 0;
        dampedValue = getClampedValue();
        TaskExtension.StopIfRunning(dampTask);
        if (!isDependant)
        {
            dampTask = new Task(damp(), false, true);
        }
    }

    /// <summary>
    /// Ends the damping (stops the coroutine).
    /// The timing is managed by user.
    /// </summary>
    public void EndDamp()
    {
        TaskExtension.StopIfRunning(dampTask);
    }

    IEnumerator damp()
    {
        var endOfFrame = new WaitForEndOfFrame();
        while (true)
        {
            yield return endOfFrame;
            float targetVal = getClampedValue();
            // With DoSmooth off it jumps straight to the target.
            float damped = target.DoSmooth ? Mathf.SmoothDamp(dampedValue, targetVal, ref velocity, smooth, maxSpeed()) : targetVal;
            float delta = damped - dampedValue;
            if (Mathf.Abs(delta) > 0.0f)
                AddDampDelta(delta);
        }
    }

    public void AddDampDelta(float delta)
    {
        dampedValue += delta;
        updateTransform(dampedValue, delta);

        if (subscribers != null)
            subscribers.ForEachX(s => s.AddDampedDelta(delta * s.Multiplier));
    }

    public float ClampDelta(float delta, bool normalize)
    {
        // Value 0.5, Max 1, Multiplier 1 and delta 2 give Clamp(2.5) - Clamp(0.5) = 0.5; each
        // subscriber's clamp is then combined through Utils.AbsMin.
        delta = GetClampedDelta(Value + delta * Multiplier);
        if (subscribers != null)
        {
            for (int i = 0, count = subscribers.Count; i < count; i++)
            {
                delta = Utils.AbsMin(delta, subscribers[i].ClampDelta(delta, true));
            }
        }
        return normalize ? delta / Multiplier : delta;
    }

    public void AddDelta(float delta, bool instant)
    {
        delta = ClampDelta(delta, false);
        if (subscribers != null)
        {
            for (int i = 0, count = subscribers.Count; i < count; i++)
            {
                subscribers[i].AddDelta(delta, instant);
            }
        }
        // Only Value moves; unless instant is set, the damp coroutine carries the transform there
        // later.
        target.AddDeltaButKeepTransform(delta);

        if (instant)
        {
            updateTransform(Value, delta);
        }
	}
    #region utils
    float getClampedValue()
    {
        return ClampValue(target.Value);
    }

    public float ClampValue(float value)
    {
        if (!clamp)
            return value;
        // Cyclic values stay unbounded here; GetTransformValue folds them.
        if (Cyclic)
        {
            return value;
        }
        return Mathf.Clamp(value, Min, Max);
    }

    public float GetTransformValue(float value)
    {
        if (Cyclic)
        {
            if (clamp)
            {
                // Ping-pongs between Min and Max: with Min 0 and Max 2, value 3 maps to 1 and 5 to
                // 1.
                return Min + Mathf.PingPong(value - Min, Mathf.Abs(Min - Max));
            }
            else
            {
                Debug.LogError("cyclic must have bounds!");
            }
        }
        return ClampValue(value);
    }

    public float GetClampedDelta(float newValue)
    {
        // Min 0, Max 1, Value 0.8 and a new value of 1.5 give 0.2.
        return ClampValue(newValue) - ClampValue(Value);
    }
    #endregion

    #region contract with IDampableValue
    /// <summary>
    /// Bounds and flags are read from the target on each use.
    /// </summary>
    private bool Cyclic => target.Cyclic;
    private float Min => target.Min;
    private float Max => target.Max;
    private bool isDependant => target.IsDependant;
    private float Value => target.Value;
    private float Multiplier => target.Multiplier;
    #endregion
}
#endregion
