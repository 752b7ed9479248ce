using System.Windows.Controls;
using Torroto.Core.Backup;

namespace Torroto.UI.UIControls
{
    /// <summary>
    /// A folder entry of the file selector list: shows the folder's name and carries the folder.
    /// Not a Button, so a click still selects the list row.
    /// </summary>
    public class FolderButton : Label
    {
        public FolderItem Folder { get; private set; }

        public FolderButton(FolderItem folder)
        {
            Folder = folder;
            Content = "[" + folder.Name + "]";
        }
    }
}
