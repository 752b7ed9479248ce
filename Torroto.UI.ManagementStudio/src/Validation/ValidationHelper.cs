/*
 * Accepts a name only if none of its characters appear in
 * System.IO.Path.GetInvalidFileNameChars(); an empty string has no characters and passes.
 */
using System;
using System.Linq;

namespace Torroto.UI.ManagementStudio.Validation
{
    public class ValidationHelper
    {
        public static bool IsValidFileName(string sName)
        {
            foreach (Char c in sName)
            {
                if (System.IO.Path.GetInvalidFileNameChars().Contains(c))
                    return false;
            }

            return true;
        }
    }
}
