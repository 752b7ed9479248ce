/*
 * Maps a backup outcome code, boxed as a long, to a BitmapImage from the application's Images
 * folder. Code 0 gives the information icon and 1 the warning icon, while 2, 4 and any unlisted
 * code give the error icon. Code -1 and values that are not longs give no image. ConvertBack
 * throws, so the converter only works in one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Converts the outcome of a backup long to an icon URL
    /// </summary>
    internal class BackupResultIconConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // We are expecting an enumeration
            if (!(value is long))
            {
                // A boxed int or an enum value is not a long, so it also lands here and shows no
                // icon; the bound property has to be typed long.
                return null;
            }

            long result = (long) value;

            // http://blogs.msdn.com/b/wpfsdk/archive/2007/11/07/pack-uris-in-wpf.aspx
            Uri URL = null;
            switch (result)
            {
                case 0:
                    URL = new Uri("/Images/LogInformation.png", UriKind.Relative);
                    break; // Success

                case 1:
                    URL = new Uri("/Images/LogWarning.png", UriKind.Relative);
                    break; // Warnings

                case 2:
                    URL = new Uri("/Images/LogError.png", UriKind.Relative);
                    break; // Errors

                case 4:
                    URL = new Uri("/Images/LogError.png", UriKind.Relative);
                    break; // Aborted

                // Leaving URL null makes the converter return null, so a backup that has not run
                // shows an empty image instead of an icon.
                case -1:
                    URL = null;
                    break; // Not run

                // Unlisted codes, such as 3, show the error icon.
                default:
                    URL = new Uri("/Images/LogError.png", UriKind.Relative);
                    break;
            }

            if (URL == null)
            {
                return null;
            }

            // A new BitmapImage is created on every conversion.
            return new BitmapImage(URL);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
