/*
 * Picks an icon for the kind of object a system log entry refers to: backup arrays and backup
 * tasks have their own images, and everything else shows the system image. Input that is not the
 * object-type enum returns null, and each call creates a new BitmapImage from a relative URI.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;
using System.Windows.Media.Imaging;

namespace Torroto.UI.ManagementStudio
{
    class LogObjectTypeIconConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SystemLogObjectTypeEnum))
                return null;
            SystemLogObjectTypeEnum type = (SystemLogObjectTypeEnum)value;
            Uri u = null;
            switch (type)
            {
                case SystemLogObjectTypeEnum.BackupArray:
                    u = new Uri("/Images/LogBackupArray.png", UriKind.Relative);
                    break;
                case SystemLogObjectTypeEnum.BackupTask:
                    u = new Uri("/Images/LogBackupTask.png", UriKind.Relative);
                    break;
                // Every object type other than BackupArray and BackupTask falls through to the
                // generic system icon.
                default:
                    u = new Uri("/Images/LogSystem.png", UriKind.Relative);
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
