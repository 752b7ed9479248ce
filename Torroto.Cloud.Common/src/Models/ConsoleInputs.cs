using System;
using System.Collections.Generic;
using System.Linq;

namespace Torroto.Cloud.Common.Models
{
    #region Cloud Console

    public class ConsoleMessageTypes
    {
        /// <summary>
        /// These values are sent as CloudConsoleMessage.MessageType. Both ends must use the same
        /// numbers, so existing values must never be renumbered or reused.
        /// </summary>
        public const int SaveClientConfiguration = 1;
        public const int SaveServerConfiguration = 2;

        public const int GetClientServiceID = 3;
        public const int GetServerServiceID = 4;

        public const int GetCommands = 5;
        public const int AcknowledgeCommands = 6;

        // Begin and End backup services are essentially the same software, but the suffix on their name indicates who receives the request.
        public const int BeginBackup = 7;
        public const int EndBackup = 8;
        public const int PostLog = 9;

        public const int SendClientConfigEditPackage = 10;

        public const int BackupStatus = 11;
        public const int LiveStatus = 12;
        public const int GetSubscriptionInfo = 13;

        /// <summary>
        /// EndBackup_Server is separate from EndBackup (8), so the server can tell which kind of
        /// agent sent the end-of-backup request.
        /// </summary>
        public const int EndBackup_Server = 14;

        public const int SendServerConfigEditPackage = 15;

        public const int ArrayStatus = 16;

        public const int BeginArrayLog = 17;
        public const int EndArrayLog = 18;

    }

    public class ConsoleServiceTypes
    {
        public const int NotSpecified = 0;
        public const int TorrotoClient = 1;
        public const int TorrotoServer = 2;
    }

    public class ConsoleCommandTypes
    {
        public const int StartTask = 1;
        public const int StopTask = 2;

        public const int SendClientConfigEditPackage = 3;
        public const int DownloadNewClientConfig = 4;

        public const int SendTaskStatus = 5;

        public const int SendLiveStatus = 6;

        public const int SendServerConfigEditPackage = 7;
        public const int DownloadNewServerConfig = 8;

        public const int SendArrayStatus = 9;

        public const int SendClientConfiguration = 10;
        public const int SendServerConfiguration = 11;

        public const int ResetLiveAndChangeTrackingForTask = 12;
        public const int ResetLiveAndChangeTrackingGlobal = 13;

        /// <summary>
        /// These are command types that should be sent to the head console because they need to be
        /// handled immediately, longer term the best option is to poll for all commands in the same
        /// stream.
        /// </summary>
        public static List<int> _InteractiveCommandTypes = new List<int>();
        /// <summary>
        /// The list is filled on first read, inside a lock on the list itself. The Count check
        /// means StartTask and StopTask are added only once.
        /// </summary>
        public static List<int> InteractiveCommandTypes
        {
            get
            {
                // The public field _InteractiveCommandTypes can be read without this lock and is
                // empty until the property is first read.
                lock (_InteractiveCommandTypes)
                {
                    if (_InteractiveCommandTypes.Count == 0)
                    {
                        _InteractiveCommandTypes.Add(ConsoleCommandTypes.StartTask);
                        _InteractiveCommandTypes.Add(ConsoleCommandTypes.StopTask);
                    }
                    // The shared list itself is returned, so any changes a caller makes to it are
                    // seen by every other caller.
                    return _InteractiveCommandTypes;
                }
            }
        }

    }

    public class ConsoleBackupDestinationTypes
    {
        public const int TorrotoServer = 1;
        public const int TorrotoCloud = 2;
    }

    public class ConsoleBackupResultTypes
    {
        /// <summary>
        /// Negative values are states where a backup has no result yet. Values from 0 up are
        /// results of a run.
        /// </summary>
        public const int NeverRan = -3;
        public const int PendingCommand = -2;
        public const int NoResult = -1;
        public const int Success = 0;
        public const int Errors = 1;
        public const int Failure = 2;
        public const int Running = 3;
        public const int Aborted = 4;
        public const int Suspended = 5;
        
        public static string GetResultString(int iResult)
        {

            switch (iResult)
            {
                // NoResult maps to an empty string. Any value not handled here, including
                // PendingCommand (-2), maps to "Unknown".
                case ConsoleBackupResultTypes.NoResult: return string.Empty; 
                case ConsoleBackupResultTypes.Success: return "Success"; 
                case ConsoleBackupResultTypes.Errors: return "Errors";
                case ConsoleBackupResultTypes.Failure: return "Failed";
                case ConsoleBackupResultTypes.Running: return "Running";
                case ConsoleBackupResultTypes.Aborted: return "Aborted";
                case ConsoleBackupResultTypes.Suspended: return "Suspended";
                case ConsoleBackupResultTypes.NeverRan: return "Never ran";
                default: return "Unknown";
            }          

        }
    }

    public class CloudConsoleMessage
    {
        public string MessageID { get; set; }
        public int ServiceType { get; set; }
        public string Version { get; set; }
        public int MessageType { get; set; }
        public string MessageText { get; set; }
        public string LicenseKey { get; set; }
        public string ConsoleGroup { get; set; }
    } 
    #endregion

    #region Cloud Console Replies

    public class CloudConsoleReply: BaseOutputWithException
    {
        public string MessageID { get; set; }
        public string ReplyText { get; set; }
        public bool ReplyIsPackaged { get; set; }

        /// <summary>
        /// FromMessage copies only MessageID, so the reply is tied to its request. The caller fills
        /// in everything else.
        /// </summary>
        public static CloudConsoleReply FromMessage(CloudConsoleMessage message)
        {
            return new CloudConsoleReply() { MessageID = message.MessageID };
        }

        /// <summary>
        /// This will serilize the given object into a string using the XmlService
        /// and place it into the ReplyText field. The ReplyIsPackaged flag is also set.
        /// </summary>
        public void PackObject(object obj)
        {
            // ReplyIsPackaged is set after ReplyText is written, so UnpackObject only reads text
            // that was produced by ObjectToXml.
            this.ReplyText = Services.XmlService.ObjectToXml(obj);
            this.ReplyIsPackaged = true;
        }

        /// <summary>
        /// This will unwrap an object from the ReplyText using the XmlService. This works in-concert with
        /// the PackObject method and shoudl only be called by the same object which called PackObject.
        /// COnstraint U must be a class.
        /// </summary>
        public T UnpackObject<T>()
        {
            // Plain reply text is not XML from PackObject, so unpacking it is refused instead of
            // being handed to the deserializer.
            if (!this.ReplyIsPackaged)
            {
                throw new Exception("Attempted to unpack a cloud console message which has not been packaged.");
            }

            return Services.XmlService.ObjectFromXml<T>(this.ReplyText);
        }
    }
    #endregion

    #region GetConsoleCommands

    public class GetConsoleCommandsOutput: BaseOutputWithException
    {
        public List<CloudConsoleCommand> Commands { get; set; }

        public int CommandPollPeriodMs { get; set; }

        public GetConsoleCommandsOutput()
        {
            this.Commands = new List<CloudConsoleCommand>();
            // The default poll period is 5000 ms (5 seconds), and it applies when the server does
            // not override it.
            this.CommandPollPeriodMs = 5000;
        }
    }

    public class AcknowledgeCommandsInput
    {
        /// <summary>
        /// CommandIDs is a public field that starts as an empty list, so a new input acknowledges
        /// nothing until IDs are added.
        /// </summary>
        public List<string> CommandIDs = new List<string>();
    }

    #endregion

    #region Cloud Console Commands

    public class CloudConsoleCommand
    {
        /// <summary>
        /// Command ID - Used to acknowledge receipt. Also used to match responses with commands sent.
        /// </summary>
        public string CommandID { get; set; }
        public int CommandType { get; set; }

        public string ObjectName { get; set; }
        public string CommandData { get; set; }
    }

    #endregion

    #region Cloud Console Backup

    public class CloudConsoleBeginBackupInput
    {

        public string TaskName { get; set; }
        public string BackupIdentifier { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime NextRunTime { get; set; }
    }

    public class CloudConsoleBeginBackupOutput: BaseOutputWithException
    {
        public string LogID { get; set; }
        public CloudConsoleBeginBackupOutput()
        {
            // LogID starts as an empty string, not null, so callers can pass it straight to
            // EndBackup without a null check.
            this.LogID = string.Empty;
        }
    }

    public class CloudConsoleEndBackupInput
    {
        public string LogID { get; set; }
        public int Result { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// The counters below describe the finished run. Result takes values from
        /// ConsoleBackupResultTypes.
        /// </summary>
        public string LogFile { get; set; }

        public int TotalFiles { get; set; }
        public int SkippedFiles { get; set; }
        public int ModifiedFiles { get; set; }
        public int CompletedFiles { get; set; }
        public int FailedFiles { get; set; }

        public long TotalData { get; set; }
        public long ModifiedData { get; set; }
        public long MatchedData { get; set; }

        public DateTime NextRuntime { get; set; }

        /// <summary>
        /// This is sent by client agents, free memory in the machine at the end of the backup.
        /// 
        /// </summary>
        public long FreeMemory { get; set; }
    }

    public class CloudConsoleEndBackupOutput: BaseOutputWithException
    {
    }
    #endregion

    #region Cloud Console Misc.

    public class CloudConsoleEndBackupServerInput
    {
        public string LogID { get; set; }
        public string LogFile { get; set; }
    }

    public class CloudConsoleEndBackupServerOutput: BaseOutputWithException
    {
    }

    #endregion

    #region UpdateConfigurationInput

    /// <summary>
    /// This will be one per backup task.
    /// </summary>
    public class UpdateClientTaskData
    {
        public string TaskName { get; set; }
        public DateTime NextRunTime { get; set; }
    }

    public class UpdateClientConfigurationInput
    {
        /// <summary>
        /// ClientConfigXml is a field that starts as an empty string, unlike the server input,
        /// where ServerConfigXml is a property and starts null.
        /// </summary>
        public string ClientConfigXml = string.Empty;
        public List<UpdateClientTaskData> TaskDataItems { get; set; }
        public string WindowsVersion { get; set; }
        public string ServicePack { get; set; }
        public string WindowsName { get; set; }
    }
    
    public class UpdateServerConfigurationInput 
    {
        public string ServerConfigXml { get; set; }
        public string WindowsVersion { get; set; }
        public string ServicePack { get; set; }
        public string WindowsName { get; set; }
    }

    #endregion

    #region EditPackage

    /// <summary>
    /// This contains a version of the client configuration changes - typically used during change tracking.
    /// </summary>
    public class ClientConfigurationEditPackage
    {
        public string ClientPropertiesXml { get; set; }
        public string ClientConfigXml { get; set; }

        /// <summary>
        /// This is only sent from clients when a remote reset is called and client auth is off.
        /// </summary>
        public string HyperVConfigXml { get; set; }
        public string ClientID { get; set; }
        public string Key { get; set; }
        public string SaveKey { get; set; }
        public string SubsriptionID { get; set; }
        public string Username { get; set; }
        public string ClientName { get; set; }

        public ClientConfigurationEditPackage()
        {
        }

    }

    /// <summary>
    /// This contains a version of the client configuration changes - typically used during change tracking.
    /// </summary>
    public class ServerConfigurationEditPackage
    {
        public string ServerPropertiesXml { get; set; }
        public string ServerConfigXml { get; set; }

        public string ServerID { get; set; }
        public string Key { get; set; }
        public string SaveKey { get; set; }
        public string SubsriptionID { get; set; }
        public string Username { get; set; }
        public string ServerName { get; set; }

        public ServerConfigurationEditPackage()
        {
        }

    }

    #endregion

    #region CloudConsoleStatus
    
    public class ConsoleTaskStatus
    {
        public string TaskID { get; set; }
        public string DisplayMessage { get; set; }

        public long CurrentItemProgress { get; set; }
        public long CurrentItemTotal { get; set; }

        public int TotalFiles { get; set; }
        public long TotalData { get; set; }
        public long ProgressData { get; set; }
        public int FilesModified { get; set; }
        public int FilesSkipped { get; set; }
        public int FilesFailed { get; set; }
        public int FilesCompleted { get; set; }

        public bool IsIdle { get; set; }

        /// <summary>
        /// The empty setters let XML serialization include these computed properties. Any values
        /// read in are thrown away.
        /// </summary>
        public bool HasProgress {
            get { return this.CurrentItemTotal > 0; }
            set { }
        }

        public int ProgressPercent {
            get
            {
                // A total of 0 returns 0, so there is never a division by zero.
                if (this.CurrentItemTotal == 0 || this.CurrentItemProgress == 0)
                {
                    return 0;
                }
                else
                {
                    // The multiply is done in long before the divide, so the result is not cut off
                    // early. For example, 100 * 3 / 8 gives 37.
                    return (int)(100 * this.CurrentItemProgress / this.CurrentItemTotal);
                }
            }
            set { }
        }

        public string ProgressPercentString { get { return this.ProgressPercent.ToString() + "%"; } set { } }

        public string ProgressString {
            get
            {
                if (this.HasProgress)
                {
                    return String.Format("{0} of {1}",
                        Services.TextService.ConvertBytesForReport(this.CurrentItemProgress),
                        Services.TextService.ConvertBytesForReport(this.CurrentItemTotal));
                }
                else
                {
                    return string.Empty;
                }
            }
            set {}
        }
    }

    public class ConsoleArrayStatus
    {
        public string ArrayID { get; set; }
        public List<ConsoleArrayStatusItem> StatusItems {get; set;}
        public bool IsIdle { get; set; }
    }

    public class ConsoleArrayStatusItem
    {
        public string ClientName { get; set; }
        public string TaskName { get; set; }
        public string TaskType { get; set; }
        public string CurrentActionDisplayText { get; set; }
        public long CurrentItemProgress { get; set; }
        public long CurrentItemTotal { get; set; }

        public bool HasProgress
        {
            get { return this.CurrentItemTotal > 0; }
            set { }
        }

        public int ProgressPercent
        {
            get
            {
                // This uses the same zero guard and long arithmetic as
                // ConsoleTaskStatus.ProgressPercent. For example, 100 * 1 / 3 gives 33.
                if (this.CurrentItemTotal == 0 || this.CurrentItemProgress == 0)
                {
                    return 0;
                }
                else
                {
                    return (int)(100 * this.CurrentItemProgress / this.CurrentItemTotal);
                }
            }
            set { }
        }

        public string ProgressPercentString { get { return this.ProgressPercent.ToString() + "%"; } set { } }

        public string ProgressString
        {
            get
            {
                if (this.HasProgress)
                {
                    return String.Format("{0} of {1}",
                        Services.TextService.ConvertBytesForReport(this.CurrentItemProgress),
                        Services.TextService.ConvertBytesForReport(this.CurrentItemTotal));
                }
                else
                {
                    return string.Empty;
                }
            }
            set { }
        }
    }

    #endregion

    #region CloudConsoleSubscription

    public class GetSubscriptionInfoInput
    {
        /// <summary>
        /// Corresponds to the Input field of ValidateSubscription methods.
        /// This argument is obfuscated with \r\n bytes.
        /// </summary>
        public String Input { get; set; }

        /// <summary>
        /// This is for the migration feature of TorrotoDesktop. When sending the Input,
        /// setting this flag indicates that the Registry entries are in the process of
        /// changing. This can be detected if True, or if the Input does not match an existing subscription.
        /// </summary>
        public bool FromNewSettings { get; set; }

        /// <summary>
        /// Input defaults to an empty string, not null, when the caller does not set it.
        /// </summary>
        public GetSubscriptionInfoInput()
        {
            this.Input = string.Empty;
        }
    }

    public class GetSubscriptionInfoOutput: BaseOutputWithException
    {
        /// <summary>
        /// Returns the subscription ID, not the target string
        /// </summary>
        public string SubscriptionID { get; set; }

        /// <summary>
        /// This is the time, in UTC, that the subscription is valid until.
        /// </summary>
        public DateTime ValidUntilDate { get; set; }

        /// <summary>
        /// True if the subscription has access to the cloud console service.
        /// </summary>
        public bool HasCloudConsole { get; set; }

        /// <summary>
        /// True if the subscription has access to the cloud backup service.
        /// </summary>
        public bool HasCloudBackup { get; set; }

        /// <summary>
        /// These are properties for the components to use, they are serialized.
        /// </summary>
        public String Properties { get; set; }
    }

    #endregion

    #region CloudConsoleArrayLog

    public class ConsoleBeginArrayLogInput
    {
        public string ArrayName { get; set; }
        public string BackupIdentifier { get; set; }
        public string ClientAddress { get; set; }
        public string ClientName { get; set; }
        public DateTime StartTime {get; set;}

        public int LogType { get; set; }
    }

    public class ConsoleArrayLogTypes
    {
        public const int Unknown = 0;
        public const int Backup = 1;
        public const int LiveBackup = 2;
        public const int Restore = 3;
    }

    public class ConsoleBeginArrayLogOutput : BaseOutputWithException
    {
        public string LogID { get; set; }
        /// <summary>
        /// LogID starts as an empty string, not null, which matches CloudConsoleBeginBackupOutput.
        /// </summary>
        public ConsoleBeginArrayLogOutput(){this.LogID = string.Empty;}
    }

    public class ConsoleEndArrayLogInput
    {
        public string LogID { get; set; }
        public DateTime EndTimestamp { get; set; }
        public string LogFile { get; set; }
    }

    public class ConsoleEndArrayLogOutput : BaseOutputWithException
    {
    }

    #endregion

}
