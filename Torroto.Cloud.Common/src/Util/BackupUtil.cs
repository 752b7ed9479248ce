namespace Torroto.Cloud.Common.Util
{
    public static class BackupUtil
    {
        /// <summary>
        /// Number of blocks of blockSize needed to hold length bytes; a partial last block counts.
        /// </summary>
        public static int GetNumBlocks(long length, int blockSize)
        {
            return (int)((length + blockSize - 1) / blockSize);
        }
    }
}
