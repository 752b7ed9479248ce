/*
 * Chooses the small action icon for a task from its state: a running task shows the stop image, a
 * task that is not started or paused shows the play image, and any other state shows the delay
 * image. Input that is not the state enum returns null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Task;
using System.Windows.Media.Imaging;

namespace Torroto.UI.ManagementStudio
{
    class TaskStateToImageConverterSmall : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TaskStateEnum))
                return null;

            TaskStateEnum type = (TaskStateEnum)value;
            Uri u = null;

            switch (type)
            { 
                case TaskStateEnum.Running:
                    u = new Uri("/Images/stop.png", UriKind.Relative);
                    break;
                // NotStarted falls through to Paused, so both get the play image.
                case TaskStateEnum.NotStarted:
                case TaskStateEnum.Paused:
                    u = new Uri("/Images/play.png", UriKind.Relative);
                    break;
                default:
                    u = new Uri("/Images/delay.png", UriKind.Relative);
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
