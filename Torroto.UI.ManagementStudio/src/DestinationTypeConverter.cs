/*
 * Turns a BackupDestinationTypeEnum into its localised label for the UI by looking up the Local,
 * Network and Cloud resource strings. Any other enum value, and any value that is not this enum,
 * gives an empty string. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Torroto.Core.Backup;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Converts a destination type to a name for the UI
    /// </summary>
    class DestinationTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BackupDestinationTypeEnum)
            {
                BackupDestinationTypeEnum destinationType = (BackupDestinationTypeEnum) value;

                switch (destinationType)
                {
                    case BackupDestinationTypeEnum.Local:
                        return ResourceService.GetString("LocalDestination");

                    // Network destinations use the "ServerDestination" resource key.
                    case BackupDestinationTypeEnum.Network:
                        return ResourceService.GetString("ServerDestination");

                    case BackupDestinationTypeEnum.Cloud:
                        return ResourceService.GetString("CloudDestination");
                }
            }

            // Reached both for input that is not this enum, including null, and for enum values
            // that have no case above.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
