/*
 * Text helpers for reports and payloads: a byte count scaled by powers of 1024 to a short display
 * string, and a string's UTF-8 bytes.
 */
using System.Text;

namespace Torroto.Cloud.Common.Services
{
    public class TextService
    {
        static readonly string[] units = { "bytes", "KB", "MB", "GB", "TB", "PB" };

        /// <summary>
        /// A byte count for display, for example 1536 as "1.5 KB".
        /// </summary>
        public static string ConvertBytesForReport(long bytes)
        {
            double value = bytes;
            int unit = 0;
            // Divides until the value drops below 1024 or the last unit, PB, is reached. For
            // example, 5,000,000 goes through two steps and becomes 4.768 with unit MB.
            // long.MaxValue stops at PB as 8192.
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            // Counts under 1024, negatives included, print exactly, such as "1023 bytes". Scaled
            // values keep at most two decimals, so 5,000,000 prints as "4.77 MB", using the
            // current culture's decimal separator.
            return unit == 0 ? string.Format("{0} {1}", bytes, units[0]) : string.Format("{0:0.##} {1}", value, units[unit]);
        }

        public static byte[] GetBytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
