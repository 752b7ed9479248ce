namespace Torroto.Core.ManagementServices.Server
{
    /// <summary>
    /// One entry of ArrayStateInformation.TaskStates.
    /// </summary>
    public class ArrayTaskState
    {
        public string TaskName { get; set; }

        public Torroto.Core.Task.TaskStateEnum State { get; set; }
    }
}
