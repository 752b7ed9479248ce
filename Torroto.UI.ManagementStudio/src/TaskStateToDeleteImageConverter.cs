/*
 * Chooses the image for a task's delete-or-delay action from its state: only a task that has not
 * started gets the delete image, and every other state gets the delay image. Input that is not the
 * state enum returns null, and each call builds a new BitmapImage.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Task;
using System.Windows.Media.Imaging;

namespace Torroto.UI.ManagementStudio
{
    class TaskStateToDeleteImageConverter : IValueConverter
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
                case TaskStateEnum.NotStarted:
                    u = new Uri("/Images/delete.png", UriKind.Relative);
                    break;
                // Running, paused, finished and every other state besides NotStarted share the
                // delay image.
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
