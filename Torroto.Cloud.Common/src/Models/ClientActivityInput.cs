/*
 * Records a client's one-time activity as a plain integer activity code and sub-code, alongside
 * strings for properties, machine, process and client version; ClientActivityCode and
 * ClientActivitySubCode hold matching integer values.
 */
namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// User to record activity done by clients for one time tasks.
    /// </summary>
    public class ClientActivityInput
    {
        public int ActivityCode { get; set; }
        public int SubCode { get; set; } // For network check sub-codes.
        public string Properties { get; set; }
        public string ComputerName { get; set; }
        public string ProcessName { get; set; }
        public string ClientVersion { get; set; }
    }

    public class ClientActivityCode
    {
        /// <summary>
        /// These are static fields rather than const, so they cannot be used as switch case labels
        /// and can be reassigned at run time.
        /// </summary>
        public static int NetworkCheck = 1;
        public static int LocalBackup = 2;
        public static int CloudBackup = 3;
        public static int LocalRestore = 4;
        public static int CloudRestore = 5;
    }

    public class ClientActivitySubCode
    {
        /// <summary>
        /// None is 0, which is also the value an unset int SubCode carries.
        /// </summary>
        public static int None = 0;
        public static int StandardBackup = 1;
        public static int ChangeTracking = 2;
        public static int Live = 3;
    }
}
