/*
 * Turns an ArrayFileItem into a short status suffix for display. A deleted file gets a localised
 * deleted label followed by its DeletedDate, a live file whose updates are suspended gets a
 * bracketed suspended label, and any other file gets an empty string. ConvertBack throws, so the
 * converter only works in one-way bindings.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Torroto.Core.ManagementServices;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    public class ArrayFileItemStatusConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder outputText = new StringBuilder();
            ArrayFileItem item;

            if (value is ArrayFileItem)
            {
                item = (ArrayFileItem) value;

                // A deleted file shows only the deleted text, and UpdatesSuspended is ignored in
                // that case.
                if (item.FileDeleted == false)
                {
                    if (item.UpdatesSuspended)
                    {
                        // The leading and trailing spaces keep the bracketed label apart from the
                        // text around it.
                        outputText.Append(" (").Append(ResourceService.GetString("ArrayFileUpdatesSuspended")).Append(") ");
                    }
                }
                else
                {
                    // DeletedDate is appended in its default string form, after a single space.
                    outputText.Append(ResourceService.GetString("ArrayFileStatusDeleted")).Append(" ").Append(
                        item.DeletedDate);
                }

                return outputText.ToString();
            }
            else
            {
                // Values that are not an ArrayFileItem, including null, give an empty string
                // rather than null.
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
