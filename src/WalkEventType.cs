/// <summary>
/// What a walker tells the nav points and world pieces it reserves, steps on and leaves.
/// </summary>
public enum WalkEventType
{
    Reserve,
    StepOn,
    Unreserve
}
