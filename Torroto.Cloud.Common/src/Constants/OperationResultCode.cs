/*
 * Holds the numeric result codes that operations report, grouped in ranges by area, and maps a
 * code back to its constant's name through reflection. Success is 0 and Failure is -1, and
 * BaseOutput treats only 0 as success. Several constants share a value, so a code alone cannot
 * always name a single constant.
 */
using System;
using System.Reflection;

namespace Torroto.Cloud.Common.Constants
{
    /// <summary>
    /// The Torroto Cloud Operation result codes.
    /// </summary>
    public class OperationResultCode
    {
        // Generic 0 - 99
        public const short Success = 0;
        /// <summary>
        /// BaseOutput.GetErrorMessage leaves out the error-code line only for this value.
        /// </summary>
        public const short Failure = -1;

        // Session Management 100 - 199
        public const short ExistingSession = 100;
        public const short ConflictingSession = 101;
        public const short InvalidSession = 102;
        public const short ClosedSession = 103;
        public const short SystemOffline = 104;
        /// <summary>
        /// This has the same value as InvalidSession (102). The next two match ClosedSession (103)
        /// and SystemOffline (104). GetStringForResultCode returns whichever of each pair
        /// reflection lists last.
        /// </summary>
        public const short SessionAlreadyOpen = 102;
        public const short SessionForciblyClosed = 103;
        public const short SubscriptionExpired = 104;
        public const short SubscriptionLocked = 105;

        // File Management 200 - 299
        public const short FileDataNotFound = 200;
        public const short VersionDataNotFound = 201;
        public const short BlockDataNotFound = 202;
        public const short FileIdAndPathMismatch = 203;
        public const short VersionAndFileMismatch = 204;
        public const short FileRecordAlreadyExists = 205;

        public const short FileModifiedDuringBackup = 206;
        public const short FileDifferencesAfterTransfer = 207;
        public const short VerificationFailed = 208;
        public const short MissingFileBlocks = 209;
        public const short InvalidBlockIntegrityHash = 210;

        // Array Management 300 - 399
        public const short ArrayNotFound = 300;
        public const short ArrayEncryptKeyMismatch = 301;
        public const short ArrayKeyNotSetKeyMismatch = 302;

        // Object Management 400 - 499
        public const short ObjectIsLocked = 400;

        // Config Management 500 - 599
        public const short SystemConfigValueNotFound = 500;
        public const short SubscriptionConfigValueNotFound = 501;

        // Retriever 600 - 699
        public const short RetrieverLogException = 600;
        public const short RetrieverStateException = 601;
        public const short InvalidRestoreTaskID = 602;
        public const short InvalidArrayForRestoreTask = 603;
        public const short RestoreTaskNotReady = 604;
        public const short InvalidRestoreFileID = 605;
        public const short ArchiveNotAvailable = 606;
        public const short NoRestoreObjectsSpecified = 607;
        public const short RestoredFileLengthTooShort = 608;

        // Task Management 700 - 799
        public const short UnrecognisedTaskType = 700;

        // Subscriptions 800 - 899
        public const short BlockTooLarge = 800;
        public const short SubscriptionLimitExceeded = 801;
        public const short ArrayLimitExceeded = 802;

        // Client 900 - 999
        public const short ClientVersionNotSupported = 900;

        // Payload 1000 - 1099
        public const short InvalidRequestPayloadException = 1000;

        // Authentication 1100 - 1199
        public const short LoginFailed = 1100;
        public const short InvalidPassword = 1101;
        public const short ConfirmPasswordMismatch = 1102;
        public const short ChangePasswordFailed = 1103;
        public const short UserNotFound = 1104;
        public const short ConfirmTokenExpired = 1105;
        public const short PasswordToShort = 1106;

        // Subscription Management 1200 - 1300
        public const short CannotDeleteWhileSubscriptionHasTasks = 1200;
        public const short SubscriptionNotFound = 1201;
        public const short CannotDeletePaidSubscription = 1202;
        public const short CannotDeleteActiveTrial = 1203;

        // Console 1300 - 1399
        public const short InvalidCloudConsoleMessageType = 1300;
        public const short TransientDataItemDoesNotExist = 1301;
        
        // License Management 1400 - 1499
        public const short LicenseNotFound = 1400;
        public const short InvalidLicenseType = 1401;
        public const short FailedToCreateTrialLicense = 1402;
        public const short FailedToLocateTrialLicense = 1403;


        /// <summary>
        /// Keeps the name of the last public field whose boxed value is an Int16 equal to
        /// resultCode, so only short constants can match. Example: 200 gives "FileDataNotFound". If
        /// nothing matches, the result is "CloudResult_" plus the number, so 42 gives
        /// "CloudResult_42".
        /// </summary>
        public static string GetStringForResultCode(Int16 resultCode)
        {
            string result = string.Empty;

            // With no flags, GetFields returns public instance and static fields; the constants
            // here count as static. Reflection does not promise an order for the array, which
            // matters only where values are shared.
            FieldInfo[] fields = typeof(OperationResultCode).GetFields();

            foreach (FieldInfo field in fields)
            {
                // For a static field the argument is ignored, so passing the type works just as
                // null would.
                Object value = field.GetValue(typeof(OperationResultCode));
                
                // The loop does not stop at a match, so each later match overwrites the earlier
                // name.
                if (value is Int16 && (Int16)value == resultCode)
                {
                    result = field.Name;
                }
            }

            // result stays empty only when nothing matched, since every field name is non-empty.
            if (string.IsNullOrEmpty(result))
            {
                result = string.Format("CloudResult_{0}", resultCode);
            }

            return result;
        }
    }
}
