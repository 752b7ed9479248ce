using System;
using System.Globalization;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// A date and time as short date and short time; the null date (never) as "--/--/--".
    /// </summary>
    public class DateTimeConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime) || DateTimeService.IsNullDate((DateTime)value))
            {
                return "--/--/--";
            }
            DateTime dt = (DateTime)value;
            return string.Format("{0} {1}", dt.ToShortDateString(), dt.ToShortTimeString());
        }
    }
}
