/*
 * Declares small enums shared across the program. Only ExcludeOptions, LogicalOperation and
 * MovementState give explicit integer values; the rest take implicit ones, so reordering their
 * members changes their numbers.
 */
using UnityEngine;

public enum ExcludeOptions {
    /// <summary>
    /// Exclude is zero, so an uninitialized ExcludeOptions means Exclude.
    /// </summary>
    Exclude = 0,
    Include = 1
}

public enum LogicalOperation {
    All = 0,
    Any = 1
}

public enum MovementState {
    Idle            = 0,
    Walk            = 1,
    Climb           = 2,
    ClimbOut        = 3,
    ClimbIn         = 4,
    GrabLadder      = 5,
    ReleaseLadder   = 6,
    LadderIdle      = 7,
    LookAround      = 8,
    LookAround1     = 9,
    LookAround2     = 10,
    LookAround3     = 11,
    StairsUp        = 12,
    StairsDown      = 13,
    /// <summary>
    /// None is 14, not zero, so default(MovementState) is Idle rather than None.
    /// </summary>
    None            = 14,
    LookLeft        = 15,
    LookRight       = 16,
    Shrug           = 17,
    StairsDown1     = 18,
    GoToLadderFR    = 19,
    GoToLadderFL    = 20,
    OffLadderR      = 21,
    OffLadderL      = 22,
    WalkOnLadder    = 23,
    IdleLadder      = 24,
    ShrugLeft       = 25,
    ShrugRight      = 26
}

/// <summary>
/// None comes first, so an unset ShakeType field reads as None.
/// </summary>
public enum ShakeType {
    None,
    Impulse,
    Continuous,
    StartOnly,
    FinishOnly
}

public enum IapWarningMode {
    Random, Show, DoNotShow
}

public enum PurchaseResultType
{
    Success,
    AlreadyPurchased,
    UserCancelled,
    NotFound,
    Error
}

public enum SharedPoitsGrabType
{
    InPlane,
    OnLine
}
