using System;
using System.Collections.Generic;

namespace Torroto.Cloud.Common.Models
{
    #region CreateVersion

    /// <summary>
    /// This wraps the Create Version inputs to support batching. Non-batch updates are wrapped in
    /// the case of one version in ythe list.
    /// </summary>
    public class CreateVersionsBatchInput
    {
        /// <summary>
        /// A single version is sent as a list with one entry, so there is only one code path for
        /// one version and for many.
        /// </summary>
        public List<CreateVersionInput> VersionInputs { get; set; }
    }

    /// <summary>
    /// The server should match this many to the number sent.
    /// </summary>
    public class CreateVersionsBatchOutput : BaseOutputWithException
    {
        /// <summary>
        /// VersionOutput should hold one entry for each VersionInputs entry. Callers that pair them
        /// by index depend on this.
        /// </summary>
        public List<CreateVersionOutput> VersionOutput{ get; set; }
    }



    /// <summary>
    /// This is used by CreateVersion, sorry for the disconnect in names.
    /// </summary>
    public class CreateVersionInput
    {
        public string CloudID { get; set; }
        public string Path { get; set; }
        public long Length { get; set; }
        public long LastModified { get; set; }
        public int BlockSize { get; set; }
        /// <summary>
        /// When SingleBlockVersion is true, SingleBlockMasterHash and SingleBlockCompressedLength
        /// describe the only block, so no separate block call is needed.
        /// </summary>
        public bool SingleBlockVersion { get; set; }
        public byte[] SingleBlockMasterHash { get; set; }
        public long SingleBlockCompressedLength { get; set; }
    }

    public class CreateVersionOutput : BaseOutput
    {
        /// <summary>
        /// This is not set in CreateVersion
        /// 
        /// </summary>
        public string CommonPath { get; set; }
        /// <summary>
        /// This is not set in CreateVersion, the ClientSubscriptionService
        /// calls GetCloudID which sets this value.
        /// 
        /// </summary>
        public string CloudID { get; set; }
        public string FileVersionID { get; set; }
    }

    #endregion

    #region ZeroLengthFiles

    /// <summary>
    /// Zero-length files have no blocks to upload, so they get their own batch call that only
    /// creates versions.
    /// </summary>
    public class ZeroLengthFileInput
    {
        public string CloudID { get; set; }
        public string File { get; set; }
        public long LastModified { get; set; }
        public int BlockSize { get; set; }
    }

    public class ZeroLengthFilesBatchInput
    {
        public List<ZeroLengthFileInput> Files { get; set; }
    }

    public class ZeroLengthFileOutput: BaseOutput
    {
        public string CloudID { get; set; }
        public string File { get; set; }
        public string VersionID { get; set; }
    }

    public class ZeroLengthFilesBatchOutput : BaseOutputWithException
    {
        public List<ZeroLengthFileOutput> Files { get; set; }
    }

    #endregion

    #region BackupTaskSetup

    /// <summary>
    /// For backup task setup.
    /// </summary>
    [Serializable]
    public class BackupTaskArrayOption
    {
        /// <summary>
        /// This is the array's GUID.
        /// </summary>
        public string ArrayID { get; set; }

        /// <summary>
        /// This is the array's name.
        /// </summary>
        public string ArrayName { get; set; }

        /// <summary>
        /// This is the key data describing the array key to use for encryption on this backup client.
        /// </summary>
        public BackupTaskArrayKey ArrayKey { get; set; }
    }

    /// <summary>
    /// This is used by BackupTaskArrayOption objects.
    /// </summary>
    [Serializable]
    public class BackupTaskArrayKey
    {
        /// <summary>
        /// KeyNotFound marks a key lookup that failed. In that case Key should not be used for
        /// encryption.
        /// </summary>
        public bool KeyNotFound { get; set; }
        public string Key { get; set; }
        public bool IsPersonalKey { get; set; }
    }

    /// <summary>
    /// These setup types are marked Serializable, so renaming or removing members can break data
    /// saved by earlier builds.
    /// </summary>
    [Serializable]
    public class BackupTaskSetupData
    {
        public List<BackupTaskArrayOption> Arrays { get; set; }
        public bool WizardEnabled { get; set; }
    }


    #endregion

    #region SpeedTest

    public class SpeedTestInput
    {
        public string TestID { get; set; }

        /// <summary>
        /// Use this to limit how much data gets stashed in the Request table.
        /// 
        /// </summary>
        public int PayloadSize { get; set; }

        public bool IndirectPayload { get; set; }
    }

    public class SpeedTestOutput : BaseOutputWithException
    {
        public string TestID { get; set; }
        public long DurationMs { get; set; }

        /// <summary>
        /// This should match the payload size of the input.
        /// </summary>
        public int PayloadSize { get; set; }
        public bool IndirectPayload { get; set; }
    }

    public class AppSpeedTestInput
    {
        public byte[] Data { get; set; }
    }

    public class AppSpeedTestOutput : BaseOutputWithException { }

    public class RequestSizeTestInput
    {
        public List<String> Strings { get; set; }

        /// <summary>
        /// The constructor creates the list, so callers can add strings without checking for null.
        /// </summary>
        public RequestSizeTestInput()
        {
            Strings = new List<string>();
        }
    }

    public class RequestSizeTestOutput : BaseOutputWithException { }

    #endregion

    #region ValidateSubscription

    public class ValidateSubscriptionInput
    {

        /// <summary>
        /// Input is passed as given. Its format is agreed between client and server, and this class
        /// does not check or change it.
        /// </summary>
        public String Input { get; set; }

    }

    public class ValidateSubscriptionOutput : BaseOutputWithException
    {
        public String Output { get; set; }
    }
    #endregion

    #region GetVersionMasterHash

    public class GetVersionMasterHashInput
    {
        public String VersionID { get; set; }
    }

    public class GetVersionMasterHashOutput : BaseOutputWithException
    {
        public String VersionID { get; set; }

        public byte[] VersionMasterHash { get; set; }

        /// <summary>
        /// LastCloudSessionID is returned together with the master hash so a caller can tell which
        /// session last wrote this version.
        /// </summary>
        public string LastCloudSessionID { get; set; }
    }
    
    #endregion
}
