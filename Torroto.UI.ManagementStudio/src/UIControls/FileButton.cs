using System.Windows.Controls;
using Torroto.Core.Backup;

namespace Torroto.UI.UIControls
{
    /// <summary>
    /// A file entry of the file selector list: shows the file's name and carries the file.
    /// </summary>
    public class FileButton : Label
    {
        public FileItem File { get; private set; }

        public FileButton(FileItem file)
        {
            File = file;
            Content = System.IO.Path.GetFileName(file.Path);
        }
    }
}
