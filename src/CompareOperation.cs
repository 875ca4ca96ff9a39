/// <summary>
/// The three outcomes of comparing two values: less, equal or greater.
/// </summary>
public enum CompareOperation
{
    Less, Equal, Greater
}
