/*
 * Two one-way WPF value converters for bindings. One maps a validation message type to an icon
 * image, and the other turns a DateTime into a version label. ConvertBack in both throws
 * NotImplementedException.
 */
using System;
using System.Text;

using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace Torroto.UI.ManagementStudio
{
    class ValidationMessageIconConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a validation message type gives null, so no icon is shown.
            if (!(value is Validation.ValidationMessageTypeEnum))
                return null;

            Validation.ValidationMessageTypeEnum messageType = (Validation.ValidationMessageTypeEnum)value;

            Uri uri = null;

            // Only Warning gets the warning icon. Error, and any other enum value, gets the error
            // icon.
            switch( messageType )
            {
                case Validation.ValidationMessageTypeEnum.Error:
                    uri = new Uri("/Images/LogError.png", UriKind.Relative);
                    break;
                case Validation.ValidationMessageTypeEnum.Warning:
                    uri = new Uri("/Images/LogWarning.png", UriKind.Relative);
                    break;
                default:
                    uri = new Uri("/Images/LogError.png", UriKind.Relative);
                    break;
            }

            // A new BitmapImage is built from the relative URI on every conversion.
            return new BitmapImage(uri);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class VersionItemConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a DateTime, null included, gives this empty string.
            string result = string.Empty;
            if (value is DateTime)
            {
                DateTime dateTimeValue = (DateTime)value;

                // A null date, as DateTimeService defines it, is shown as the "CurrentFileVersion"
                // resource text. Any other date is shown as its short date and short time joined
                // by a space, using the thread's culture rather than the culture argument.
                if (!Core.Services.DateTimeService.IsNullDate(dateTimeValue))
                    return string.Format("{0} {1}", dateTimeValue.ToShortDateString(), dateTimeValue.ToShortTimeString());
                else
                    return Core.Services.ResourceService.GetString("CurrentFileVersion");
            }
            else
                return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
