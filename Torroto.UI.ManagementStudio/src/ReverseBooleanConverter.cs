/*
 * Negates a boolean in both directions, so a binding can, for example, enable a control while a
 * flag is false.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Torroto.UI.ManagementStudio
{
    public class ReverseBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            // Null or non-boolean input gives false rather than passing the value through.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                return !(bool)value;
            }
            return false;
        }

        #endregion
    }
}
