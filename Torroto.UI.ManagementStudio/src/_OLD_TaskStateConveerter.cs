/*
 * Maps a bare task state to its localized label, covering running, aborting, finished, ready, not
 * started and paused. Unlike TaskStateConveerter, it takes the enum directly and has no
 * live-backup or syncing cases, so a running task always reads as running. Input that is not the
 * state enum, and unlisted states, give an empty string.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using Torroto.Core.Services;
using Torroto.Core.Task;

namespace Torroto.UI.ManagementStudio
{
    class _OLD_TaskStateConveerter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = string.Empty;

            if (value is TaskStateEnum)
            {
				TaskStateEnum v = (TaskStateEnum)value;

				switch(v)
				{
					case TaskStateEnum.Running:
						s = ResourceService.GetString("Task_Running");
						break;

                    case TaskStateEnum.Aborting:
                        s = ResourceService.GetString("Task_Aborting");
                        break;

					case TaskStateEnum.Finished:
						s = ResourceService.GetString("Task_Finished");
						break;

					// Ready is shown with the Task_Static resource text.
					case TaskStateEnum.Ready:
						s = ResourceService.GetString("Task_Static");
						break;

					case TaskStateEnum.NotStarted:
						s = ResourceService.GetString("Task_NotStarted");
						break;

					case TaskStateEnum.Paused:
						s = ResourceService.GetString("Task_Paused");
						break;

					default:
						break;
				}
            }

            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
