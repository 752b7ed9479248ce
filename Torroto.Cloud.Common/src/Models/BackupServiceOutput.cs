using System.Collections.Generic;
using System.Linq;

namespace Torroto.Cloud.Common.Models
{
    /// <summary>
    /// Typically these contain 5Mb or more of data
    /// </summary>
    public class FileBlockInput
    {
        /// <summary>
        /// UploadRequestID, CloudID and BlockIndex are echoed back in FileBlockOutput so each reply
        /// can be matched to the block that was sent.
        /// </summary>
        public string UploadRequestID { get; set; }

        public string CloudID { get; set; }
        
        /// <summary>
        /// ignore this field when sending single blocks
        /// </summary>
        public string ArchiveID { get; set; }

        /// <summary>
        /// ignore this field when sending single blocks
        /// </summary>
        public int ArchiveOffset { get; set; }

        /// <summary>
        /// BlockIndex and DataOffset both place the block in the file. Both are sent, so they have
        /// to agree with each other.
        /// </summary>
        public int BlockIndex { get; set; }
        public long DataOffset { get; set; }
        /// <summary>
        /// Length is an int, so a single block is limited to int.MaxValue bytes even though
        /// DataOffset is a long.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// always container info about the size of a master hash from this offset, it consumes as little as 5 bytes
        /// </summary>
        public int CompressedLength { get; set; }

        /// <summary>
        /// If this is populated, the block will be cheked against this value and Return success=false if the
        /// checksum does not match.
        /// 
        /// </summary>
        public byte[] Checksum { get; set; }
        
        /// <summary>
        /// This is not used for bacukpsm but is used for restores where we need to move stuff around
        /// </summary>
        public string VersionID { get; set; }

        /// <summary>
        /// If this is sent, the server will transmit this value with the block
        /// </summary>
        public string Signature { get; set; }


        /// <summary>
        /// This is used in SendFileBlock to indicate if the block is the first one for an updated file.
        /// 
        /// </summary>
        public bool FirstBlock { get; set; }

        /// <summary>
        /// This is then used by SendFileBlock to send the version info for the block in the same call to save time.
        /// 
        /// </summary>
        public CreateVersionInput VersionInput { get; set; }
    }

    /// <summary>
    /// UploadRequestID, CloudID and BlockIndex repeat the values from FileBlockInput, so callers
    /// can pair results with requests when blocks are sent concurrently.
    /// </summary>
    public class FileBlockOutput: BaseOutput
    {
        public string UploadRequestID { get; set; }
        public string CloudID { get; set; }
        public int BlockIndex { get; set; }

        /// <summary>
        /// This is returned in SendFileBlock when the VersionInput field is populated.
        /// 
        /// </summary>
        public string VersionID { get; set; }

        /// <summary>
        /// Verified reports whether the block was checked against FileBlockInput.Checksum. When no
        /// checksum is sent there is nothing to compare it with.
        /// </summary>
        public bool Verified { get; set; }
    }

    /// <summary>
    /// Used with the SetVerifyPhase method to notify the server that verify phase is beginning.
    /// </summary>
    public class SetVerifyPhaseInput
    {
        public bool SkipVerify { get; set; }
    }


    public class SetVerifyPhaseOutput : BaseOutputWithException { }

    /// <summary>
    /// File verification is batchable.
    /// </summary>
    public class VerifyFilesBatchInput
    {
        /// <summary>
        /// Each VerifyFileInput in the list comes back as one VerifyFileOutput. CloudID and File
        /// identify the pairs, not their positions in the lists.
        /// </summary>
        public bool RunFromTask { get; set; }

        public List<VerifyFileInput> VerifyInputs { get; set; }

        /// <summary>
        /// When verifying a restore, sending this marks the versions in the SelectedVersions
        /// table as Verified for performance reasons on next restores.
        /// </summary>
        public bool ForRestore { get; set; }
    }

    public class VerifyFilesBatchOutput: BaseOutputWithException
    {
        public List<VerifyFileOutput> VerifyOutputs { get; set; }
    }

    /// <summary>
    /// These are the inputs for the first phase of detailed verify (this only provides cloud hashes).
    /// </summary>
    public class DetailedVerifyPhase1Input
    {
        /// <summary>
        /// Hashes is a jagged array with one hash per block, in block order. The server compares
        /// them with its own block hashes and returns the mismatches.
        /// </summary>
        public string CloudID { get; set; }
        public string VersionID { get; set; }
        public string CommonPath { get; set; }
        public long ClientLength { get; set; }
        public byte[][] Hashes { get; set; }
    }

    /// <summary>
    /// These are the outputs for the first phase of detailed verify (this only provides cloud hashes).
    /// </summary>
    public class DetailedVerifyPhase1Output: BaseOutputWithException
    {
        public string CloudID { get; set; }
        public string VersionID { get; set; }

        /// <summary>
        /// This is guaranteed to not be null
        /// </summary>
        public List<NonMatchingBlockInfo> NonMatchingBlocks { get; set; }

        /// <summary>
        /// The constructor creates the list, so callers can enumerate NonMatchingBlocks without a
        /// null check, even when every block matched.
        /// </summary>
        public DetailedVerifyPhase1Output()
        {
            this.NonMatchingBlocks = new List<NonMatchingBlockInfo>();
        }
    }

    public class DetailedVerifyPhase2Input
    {
        /// <summary>
        /// Phase 2 sends the Phase 1 identity fields and NonMatchingBlocks back, so the CloudID and
        /// VersionID have to be the same as in the Phase 1 call.
        /// </summary>
        public string CloudID { get; set; }
        public string VersionID { get; set; }
        public string CommonPath { get; set; }
        public long ClientLength { get; set; }

        /// <summary>
        /// This comes from DetailedVerifyPhase1Output
        /// </summary>
        public List<NonMatchingBlockInfo> NonMatchingBlocks { get; set; }
    }

    public class DetailedVerifyPhase2Output : BaseOutputWithException
    {
    }

    public class NonMatchingBlockInfo
    {
        public string BlockID { get; set; }
        public int BlockIndex { get; set; }
        public string VersionID { get; set; }
        public byte[] CloudHash { get; set; }
        public byte[] LocalHash { get; set; }
        /// <summary>
        /// LocalHashReChecked holds a second local hash taken after the mismatch. It lets a local
        /// read error be told apart from a real difference.
        /// </summary>
        public byte[] LocalHashReChecked { get; set; }
        public NonMatchingBlockStateEnum State { get; set; }
    }

    #region Input Create Versions Proxy

    public class CreateArrayVersionInput { }

    public class CreateArrayVersionOutput : BaseOutputWithException { }

    #endregion
}
