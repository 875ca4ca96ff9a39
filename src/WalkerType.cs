/// <summary>
/// The kinds of walkers (the characters of the story scenes too).
/// </summary>
public enum WalkerType
{
    None,
    Robot,
    Cassette,
    Zen,
    ByteDead
}
