/// <summary>
/// Task calls that take a null task (task fields start null).
/// </summary>
public static class TaskExtension
{
    public static bool IsRunning(this Task task)
    {
        return task != null && task.Running;
    }

    public static void StopIfRunning(this Task task)
    {
        if (task.IsRunning())
        {
            task.Stop();
        }
    }
}
