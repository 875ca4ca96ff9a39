using UnityEngine;

/// <summary>
/// Message text paired with its Unity log type, both set by the constructor.
/// </summary>
internal class LogMessage
{
    public string Message;
    public LogType Type;

    public LogMessage(string msg, LogType type)
    {
        Message = msg;
        Type = type;
    }
}
