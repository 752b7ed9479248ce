/*
 * Maps a backup outcome code, boxed as a long, to display text. Code -1 gives "---", codes 0, 1, 2
 * and 4 give localised result strings, and any other code gives the running-status string. Values
 * that are not longs give null, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    internal class BackupResultTextConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // We are expecting an enumeration
            if (!(value is long))
            {
                // Non-long input returns null here, while unlisted long codes still get text. A
                // boxed int does not count as a long.
                return null;
            }

            long outcome = (long) value;

            string returnValue = string.Empty;

            switch (outcome)
            {
                case -1:
                    returnValue = "---";
                    break; // Not run

                case 0:
                    returnValue = ResourceService.GetString("BackupResultSuccess");
                    break; // Success
                case 1:
                    returnValue = ResourceService.GetString("BackupResultErrors");
                    break; // Warnings
                // Codes 2 and 4 share the same failed text.
                case 2:
                    returnValue = ResourceService.GetString("BackupResultFailed");
                    break; // Errors
                case 4:
                    returnValue = ResourceService.GetString("BackupResultFailed");
                    break; // Aborted

                // Any other code, for example 3, is shown as still running, whereas the icon
                // converter shows the error icon for the same code.
                default:
                    returnValue = ResourceService.GetString("BackupRunningStatus");
                    break;
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
