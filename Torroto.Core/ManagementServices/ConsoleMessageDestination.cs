namespace Torroto.Core.ManagementServices
{
    /// <summary>
    /// The console a message is meant for.
    /// </summary>
    public enum ConsoleMessageDestination
    {
        ClientConsole
    }
}
