using System.IO;

namespace Torroto.Core.Services
{
    public static class FileService
    {
        public static bool FileExists(string sPath)
        {
            return File.Exists(sPath);
        }

        public static bool FolderExists(string sPath)
        {
            return Directory.Exists(sPath);
        }

        public static void DeleteFile(string sPath)
        {
            if (File.Exists(sPath))
            {
                File.Delete(sPath);
            }
        }

        public static string ReadTextFile(string sPath)
        {
            return File.ReadAllText(sPath);
        }

        /// <summary>
        /// Opens the file for writing, creating it and its folder as needed; bAppend keeps
        /// existing content, otherwise it is replaced.
        /// </summary>
        public static FileStream CreateFile(string sPath, FileShare share, bool bAppend)
        {
            CreateFolderFor(sPath);
            return new FileStream(sPath, bAppend ? FileMode.Append : FileMode.Create, FileAccess.Write, share);
        }

        /// <summary>
        /// Accepts null.
        /// </summary>
        public static void CloseFile(FileStream fs)
        {
            if (fs != null)
            {
                fs.Close();
            }
        }

        /// <summary>
        /// Writes the object as XML, creating the folder as needed.
        /// </summary>
        public static void SaveObject(object o, string sPath)
        {
            CreateFolderFor(sPath);
            File.WriteAllText(sPath, XmlService.ObjectToXml(o));
        }

        /// <summary>
        /// Throws when the file is missing or is not a valid T.
        /// </summary>
        public static T LoadObject<T>(string sPath)
        {
            return XmlService.ObjectFromXml<T>(File.ReadAllText(sPath));
        }

        /// <summary>
        /// The last part of a path; bWithoutExtension drops a file's extension.
        /// </summary>
        public static string GetFileName(string sPath, bool bWithoutExtension)
        {
            string sTrimmed = sPath.TrimEnd('\\', '/');
            string sName = bWithoutExtension ? Path.GetFileNameWithoutExtension(sTrimmed) : Path.GetFileName(sTrimmed);
            return string.IsNullOrEmpty(sName) ? sPath : sName;
        }

        public static string GetFileNameWithoutExtension(string sPath)
        {
            return Path.GetFileNameWithoutExtension(sPath);
        }

        /// <summary>
        /// The extension without its dot, or null when there is none.
        /// </summary>
        public static string GetExtension(string sPath)
        {
            string sExtension = Path.GetExtension(sPath);
            return string.IsNullOrEmpty(sExtension) ? null : sExtension.Substring(1);
        }

        private static void CreateFolderFor(string sPath)
        {
            string sFolder = Path.GetDirectoryName(sPath);
            if (!string.IsNullOrEmpty(sFolder))
            {
                Directory.CreateDirectory(sFolder);
            }
        }
    }
}
