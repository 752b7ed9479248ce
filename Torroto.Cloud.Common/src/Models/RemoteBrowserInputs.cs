using System.Collections.Generic;
using System.Linq;
using Torroto.Cloud.Common.Services;

namespace Torroto.Cloud.Common.Models
{
    #region Remote Browse

    /// <summary>
    /// Used by remote browse operations to map a virtual file system for name-value pairs
    /// on the client torrotobridge GUI.
    /// </summary>
    public class NameValuePair
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// This is used to connect to the restore proxy. This will create a new restore proxy which is used to aggregate TCP connections with
    /// IP addresses that may change from one invokation to the next.
    /// </summary>
    public class OpenRemoteProxyInput
    {
        /// <summary>
        /// RestoreMode chooses how the proxy is opened. The output reuses OpenBackupOutput, so it
        /// has the same session fields as a backup session.
        /// </summary>
        public bool RestoreMode { get; set; }
    }

    public class OpenRemoteProxyOutput : OpenBackupOutput
    {
    }

    /// <summary>
    /// This closes a restore proxy and releases and related resources.
    /// </summary>
    public class CloseRemoteProxyInput
    {
        /// <summary>
        /// SessionID has to be the session returned by OpenRemoteProxyOutput.
        /// </summary>
        public string SessionID { get; set; }
    }

    public class CloseRemoteProxyOutput : BaseOutputWithException
    {

    }

    /// <summary>
    /// In this operation FolderPath == "" means the items list will contain DriveItem objects with Values set to the drive letter.
    /// </summary>
    public class BrowseRemoteFolderInput
    {
        /// <summary>
        /// An empty FolderPath lists the drives, not a folder, so an empty string here must not be
        /// treated as "no path given".
        /// </summary>
        public string FolderPath { get; set; }
    }

    public class BrowseRemoteFolderOutput : BaseOutputWithException
    {
        /// <summary>
        /// This may not be null, but may be zero.
        /// </summary>
        public List<RemoteFolderItem> Folders { get; set; }

        /// <summary>
        /// This may not be null, but may be zero.
        /// </summary>
        public List<RemoteFileItem> Files { get; set; }
    }

    /// <summary>
    /// This is a display item for remote files corresponding the NameValuePair items for GUI display.
    /// </summary>
    public class RemoteFileItem
    {
        public string CloudID { get; set; }
        public string VersionID { get; set; }
        public string Path { get; set; }
        public long LastModified { get; set; }
        public long Length { get; set; }
    }

    /// <summary>
    /// This is a display item folder names to support the GUI for RemoteBrowserForm.
    /// </summary>
    public class RemoteFolderItem
    {
        /// <summary>
        /// This is a the last chunk of the path only.
        /// </summary>
        public string Path { get; set; }
    }
    #endregion

    #region Restore Proxy

    public class GetProxyFileDataBatchInput
    {
        public List<GetProxyFileDataInput> Inputs { get; set; }
    }

    public class GetProxyFileDataBatchOutput : BaseOutputWithException
    {
        public List<GetProxyFileDataOutput> Outputs { get; set; }
    }

    public class GetProxyFileDataInput
    {
        public string CloudID { get; set; }

        /// <summary>
        /// This is not used for restore proxy from what I remember.
        /// </summary>
        public string VersionID { get; set; }
        /// <summary>
        /// BlockIndexes are zero-based positions within the file version, and the blocks come back
        /// in GetProxyFileDataOutput.Blocks.
        /// </summary>
        public List<int> BlockIndexes { get; set; }
    }

    public class GetProxyFilePropertiesBatchInput
    {
        public List<string> CloudIDs { get; set; }

        /// <summary>
        /// Variant of VersionTimestamp used to describe the timestamp of the version your trying to
        /// restore with GetFileData - i.e. the timestamp of the version the client application
        /// initially browsed to bring the blocks to the proxy.
        /// </summary>
        public long VersionTimestamp { get; set; }
    }

    public class GetProxyFilePropertiesInput
    {
        public string CloudID { get; set; }

        /// <summary>
        /// Variant of VersionTimestamp used to describe the timestamp of the version your trying to
        /// restore with GetFileData - i.e. the timestamp of the version the client application
        /// initially browsed to bring the blocks to the proxy.
        /// </summary>
        public long VersionTimestamp { get; set; }
    }

    public class GetProxyFilePropertiesOutput : BaseOutputWithException
    {
        public string CloudID { get; set; }
        public string Path { get; set; }
        public string VersionID { get; set; }
        public long LastModified { get; set; }
        public long Length { get; set; }

        /// <summary>
        /// This is the block size for file restores, the blocks hashas retrieved from GetFileData are
        /// 36 bytles with an MD5 hash and are sent in the original order as MD5Hashes.Join(""). The last
        /// block may be smaller than this value.
        /// 
        /// </summary>
        public int BlockSize { get; set; }
    }

    public class GetProxyFilePropertiesBatchOutput : BaseOutputWithException
    {
        /// <summary>
        /// This will be guaranteed not to be null
        /// </summary>
        public List<GetProxyFilePropertiesOutput> FileProperties { get; set; }
    }

    public class GetProxyFileDataOutput : BaseOutputWithException
    {
        public string CloudID { get; set; }
        public string VersionID { get; set; }
        /// <summary>
        /// Offset and Length give the byte range that the returned Blocks cover within the file
        /// version.
        /// </summary>
        public long Offset { get; set; }
        public long Length { get; set; }
        public List<ProxyFileBlock> Blocks { get; set; }
    }

    public class ProxyFileBlock
    {
        public string BlockID { get; set; }
        public int BlockIndex { get; set; }
        public string DownloadID { get; set; }
        /// <summary>
        /// DownloadID is the value a caller uses to fetch the block's data. BlockID identifies the
        /// stored block itself.
        /// </summary>
        public int Length { get; set; }
    }

    public class GetProxyFileListInput
    {
        /// <summary>
        /// This is a chunk of the string beginning with the common path from the VirtualView->CommonPath
        /// field. It can be as short as "C:" and has no trailing slash.
        /// </summary>
        public string FolderID { get; set; }
    }

    public class GetProxyFileListOutput : BaseOutputWithException
    {
        /// <summary>
        /// NoMoreFiles is not used for paging here. The list already holds every file in the
        /// folder.
        /// </summary>
        public List<string> CloudIDs { get; set; }

        /// <summary>
        /// ignore this for now, it returns all the files in the input folder.
        /// </summary>
        public bool NoMoreFiles { get; set; }
    }

    public class MarkRestoreFileListDownloadedInput
    {
        /// <summary>
        /// MarkRestoreFileListDownloaded takes the CloudIDs the client has finished downloading.
        /// </summary>
        public List<string> CloudIDs { get; set; }
    }

    public class MarkRestoreFileListDownloadedOutput : BaseOutputWithException { }

    public class GetProxyFolderListInput
    {
        public string FolderID { get; set; }
    }

    public class GetProxyFolderListOutput : BaseOutputWithException
    {
        public List<string> FolderPaths { get; set; }
    }

    public class GetRestoreTaskStatsOutput: BaseOutputWithException
    {
        public int TotalFiles { get; set; }
        public long TotalData { get; set; }
    }
  
    #endregion
}
