using System;
using System.IO;

namespace Torroto.Core.Constants
{
    public static class FolderConstants
    {
        /// <summary>
        /// The Torroto folder name under the application data folders.
        /// </summary>
        public const string AppDataSubFolder = "Torroto";

        /// <summary>
        /// The user's Torroto settings folder, for example the connection history.
        /// </summary>
        public static readonly string AppDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDataSubFolder);

        /// <summary>
        /// The user's Torroto temporary folder, for example cached log files.
        /// </summary>
        public static readonly string TempDataFolderPath = Path.Combine(Path.GetTempPath(), AppDataSubFolder);
    }
}
