using System.IO;
using System.IO.Compression;
using System.Text;

namespace Torroto.Core
{
    public static class CompressionService
    {
        /// <summary>
        /// Text from GZip-compressed bytes, such as a backup log fetched from the client service;
        /// a null encoding means UTF-8.
        /// </summary>
        public static string DecompressString(byte[] data, Encoding encoding)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, encoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
