/// <summary>
/// Generic contract for a Value of type T that can be read and written.
/// </summary>
public interface IValue<T>
{
  T Value { get; set; }
}
