using UnityEngine;

/// <summary>
/// A Movable that slides along its forward: Value is the distance from where it started.
/// </summary>
public class Draggable : Movable
{
    [SerializeField] Vector3 initialPosition;

    protected override void UpdateTransform(float value)
    {
        transform.localPosition = initialPosition + transform.localRotation * Vector3.forward * value;
    }

    protected override float GetCurrentValue()
    {
        return Vector3.Dot(transform.localPosition - initialPosition, transform.localRotation * Vector3.forward);
    }

    protected override void SetCurrentPositionAsInitialInternal()
    {
        initialPosition = transform.localPosition;
    }
}
