namespace Torroto.Core.Task
{
    /// <summary>
    /// The state of a task or array. NotStarted is the idle state: nothing runs, and the task can
    /// be started or deleted.
    /// </summary>
    public enum TaskStateEnum
    {
        NotStarted,
        Ready,
        Running,
        Paused,
        Aborting,
        Finished
    }
}
