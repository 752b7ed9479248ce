namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// What the remote file picker (FileSelector, FileFolderDialog) lets the user choose.
    /// </summary>
    public enum FileSelectorMode
    {
        Files,
        Folders,
        FilesAndFolders
    }
}
