/*
 * Maps the phase of a cloud sender to a localized status label for display. Each listed phase has
 * a resource key, while null, non-phase values and unlisted phases give an empty string;
 * conversion back is not supported.
 */
using System;
using System.Text;
using Torroto.Core.Backup.Cloud;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    public class SenderPhaseTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null fails this is-check, so a missing phase goes straight to the empty-string
            // return.
            if (value is SenderPhase)
            {
                SenderPhase phase = (SenderPhase)value;

                switch (phase)
                {
                    case SenderPhase.Initializing:
                        return ResourceService.GetString("SenderPhase_Initializing");
                    // Connecting uses the same compare label as EvaluatingChanges, so both phases
                    // show identical text.
                    case SenderPhase.Connecting:
                        return ResourceService.GetString("SenderPhase_Compare");
                    case SenderPhase.EvaluatingChanges:
                        return ResourceService.GetString("SenderPhase_Compare");
                    case SenderPhase.Uploading:
                        return ResourceService.GetString("SenderPhase_Upload");
                    case SenderPhase.Finalizing:
                        return ResourceService.GetString("SenderPhase_Finalizing");
                    case SenderPhase.Finished:
                        return ResourceService.GetString("SenderPhase_Finished");
                    // Any phase value not listed above breaks out of the switch and reaches the
                    // empty-string return.
                    default:
                        break;
                }

            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
