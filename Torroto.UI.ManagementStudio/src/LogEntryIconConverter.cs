/*
 * Picks an icon for a system log entry from its type: errors and warnings have their own images,
 * and every other type falls back to the information image. Each call builds a new BitmapImage
 * from a relative URI, and input that is not the entry-type enum returns null, so the binding
 * shows no image.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;
using System.Windows.Media.Imaging;

namespace Torroto.UI.ManagementStudio
{
    class LogEntryIconConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SystemLogEntryTypeEnum))
                return null;
            SystemLogEntryTypeEnum type = (SystemLogEntryTypeEnum)value;
            Uri u = null;
            switch (type)
            { 
                case SystemLogEntryTypeEnum.Error:
                    u = new Uri("/Images/LogError.png", UriKind.Relative);
                    break;
                case SystemLogEntryTypeEnum.Warning:
                    u = new Uri("/Images/LogWarning.png", UriKind.Relative);
                    break;
                // Any entry type other than Error or Warning lands here, whether it is another
                // defined enum value or an undefined one.
                default:
                    u = new Uri("/Images/LogInformation.png", UriKind.Relative);
                    break;
            }
            return new BitmapImage(u);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
