/*
 * Turns a client's properties into a localized license label: an activated client gets the trial
 * or full license text, and one that is not activated gets the not-activated text. Any other
 * input, including null, gives an empty string, and conversion back is not supported.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;
using Torroto.Core.ManagementServices.Client;

namespace Torroto.UI.ManagementStudio
{
    public class LicenseTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = string.Empty;

            if (value is ClientProperties)
            {
                ClientProperties p = (ClientProperties)value;
                // Activation is checked first, so the trial flag only matters once the client is
                // activated.
                if (p.IsActivated)
                {
                    if (p.IsTrial)
                        return ResourceService.GetString("TrialLicense");
                    else
                        return ResourceService.GetString("FullLicense");
                }
                else
                    return ResourceService.GetString("NotActivated");
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
