/// <summary>
/// Declares two one-method interfaces, one to log to the console and one to set an integer index.
/// </summary>
public interface IDebuggable
{
  void LogToConsole();
}

public interface IIndexSettable
{
  void SetIndex(int i);
}
