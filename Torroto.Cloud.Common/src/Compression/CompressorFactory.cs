/*
 * Maps a numeric algorithm ID to a compressor: 0 gives pass-through, 1 LZMA, 2 gzip, 3 gzip then
 * LZMA, and any other value throws. Most IDs return one shared static instance, so a call to Init
 * on it changes the level for every other caller of that ID. The exception is ID 1 with the
 * multithreaded setting on, which gets a fresh instance each time.
 */
using System;
using System.Configuration;

namespace Torroto.Cloud.Common.Compression
{
    public static class CompressorFactory
    {
        private static ICompressor lzmaCompressor = new LzmaCompressor();
        private static ICompressor dotNetCompressor = new DotNetCompressor();
        private static ICompressor comboCompressor = new ComboCompressor();
        private static ICompressor nullCompressor = new NullCompressor();
        
        /// <summary>
        /// Read once, when the class is first used, so later changes to the app setting are not
        /// picked up.
        /// </summary>
        private static bool bUseMultiThreadedLzma = GetMultiThreadedLzmaConfigSetting();

        private static bool GetMultiThreadedLzmaConfigSetting()
        {
            bool bSetting = false;
            try
            {
                // A missing key makes Convert.ToBoolean(null) return false. A value other than
                // "true" or "false" throws FormatException, which is swallowed, so it also gives
                // false.
                string setting = ConfigurationManager.AppSettings["use_multithreaded_lzma"];
                bSetting = Convert.ToBoolean(setting);
            }
            catch
            {
            }

            return bSetting;
        }

        public static ICompressor GetCompressor(int iAlgorithmID)
        {
            switch (iAlgorithmID)
            {
                case 1: //lzma

                    if (bUseMultiThreadedLzma)
                    {
                        // Each call makes a new instance that starts its own helper process on
                        // first use, so the caller must Dispose it to end that process.
                        return new LzmaProcessCompressor();
                    }
                    else
                    {
                        return lzmaCompressor;
                    }
                case 2: //.Net
                    return dotNetCompressor;
                case 3: //Combo
                    return comboCompressor;
                case 0://null
                    return nullCompressor;
                default:
                    throw new Exception(string.Format("Unknown compression algorithm: {0}", iAlgorithmID));
            }
        }
    }
}
