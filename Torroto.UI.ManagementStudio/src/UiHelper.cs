/*
 * Static helpers for the management UI. They bind dictionaries to list controls, show message
 * boxes and modal input dialogs, refresh window bindings, and check task names, showing an error
 * box when a check fails. The name checks use the static ClientWindow.ClientConfig task list and
 * ValidationHelper. Modal helpers block until the dialog closes and then read the result from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Torroto.UI.ManagementStudio.Dialogs;
using Torroto.UI.ManagementStudio.Validation;
using System.Windows.Interop;
using System.Windows.Media;
using Img = System.Drawing.Image;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Torroto.Core.Exceptions;
using Torroto.Core.Backup;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
    static class UiHelper
    {
        #region ItemsControls

        /// <summary>
        /// A Dictionary enumerates as KeyValuePair items, so "Key" becomes the selected value and
        /// "Value" the displayed text; the dictionary is bound directly, not copied.
        /// </summary>
        internal static void PopulateItemsControl<KeyType, ValueType>(Selector control, Dictionary<KeyType,ValueType>items)
        {
            control.SelectedValuePath = "Key";
            control.DisplayMemberPath = "Value";
            control.ItemsSource = items;
        }

        #endregion

        #region MessageBox

        internal static void ShowMessage(Window win, string sMessage, MessageBoxImage image = MessageBoxImage.None)
        {
            try
            {
                // With a window, the box is shown through that window's Dispatcher so it is owned
                // by the window and runs on its thread; without one, an unowned box is shown on
                // the calling thread.
                if (win != null)
                {
                    win.Dispatcher.Invoke((System.Action)(() =>
                    {
                        MessageBox.Show(win, sMessage, "Torroto", MessageBoxButton.OK, image);
                    }));
                }
                else
                {
                    MessageBox.Show(sMessage, "Torroto", MessageBoxButton.OK, image);
                }
            }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// The box is shown before the exception is handed to ExceptionHandler, and the empty catch
        /// swallows failures from both, so if showing the box throws, the exception is never
        /// handled.
        /// </summary>
        internal static void ShowException(Exception ex, string sMessage)
        {
            try
            {

                MessageBox.Show(sMessage, "Torroto", MessageBoxButton.OK, MessageBoxImage.Error);
                ExceptionHandler.HandleException(ex, false, "UiHelper.ShowException", sMessage);
            }
            catch { }
        }

        internal static void ShowError(Window win, string sMessage)
        {
            ShowMessage(win, sMessage, MessageBoxImage.Error);
        }

        internal static bool Confirm(string sQuestion, params object[] values)
        {

            MessageBoxResult result = MessageBoxResult.No;
            bool confirmed =false;
            string msg = string.Empty;
            // String.Format runs only when values are passed, so a question with literal braces
            // and no values is shown unchanged; for example, Confirm("Delete {0}?", "Daily") shows
            // "Delete Daily?".
            if (values.Count() > 0)
            { msg= string.Format(sQuestion, values); }
            else { msg=sQuestion;  }

                result = MessageBox.Show(msg, "Torroto", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                // Only a Yes answer returns true; No or closing the box gives false.
                confirmed = (result == MessageBoxResult.Yes);
    
            return confirmed;
        }

        internal static void OperationCouldNotBeCompleted()
        {
            MessageBox.Show("The operation could not be completed.  Check the event log for further information.", "Torroto", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        internal static string GetStringFromUser(string sMessage, Window parent)
        {
            StringDialog dlg = new StringDialog(sMessage, parent, false);
            dlg.ShowDialog();
            return dlg.Value;
        }

        internal static string GetObjectNameFromUser(string sMessage, Window parent)
        {
            // Differs from GetStringFromUser only in passing true as the dialog's third argument;
            // the returned value is whatever the dialog holds once ShowDialog returns.
            StringDialog dlg = new StringDialog(sMessage, parent, true);
            dlg.ShowDialog();
            return dlg.Value;
        }

        internal static TimeSpan GetTimeSpanFromUser(string sMessage, Window parent)
        {
            TimeDialog dlg = new TimeDialog(sMessage, parent);
            dlg.ShowDialog();
            return dlg.TimeSpan;
        }

        internal static bool ConfirmWithUser(string sMessage)
        {
            ConfirmDialog dlg = new ConfirmDialog(sMessage);
            dlg.ShowDialog();
            return dlg.Result;
        }

        internal static void RefreshDataContext(Window page)
        {
            if (page != null)
            {
                // Setting DataContext to null and back to the same object forces every binding on
                // the window to re-evaluate.
                object dataContext = page.DataContext;
                page.DataContext = null;
                page.DataContext = dataContext;
            }
        }

        #endregion

        #region Validation

        public static bool IsDuplicateTaskName(ClientWindow win, string sTaskName)
        {
            //The task name must be unique
            var existingTasks = from t in ClientWindow.ClientConfig.Tasks where TextService.StringsEqual(t.Name, sTaskName) select t;
            // Name comparison follows TextService.StringsEqual. On a match the error box is shown
            // here, so callers only need the returned flag.
            if (existingTasks.Count() > 0)
            {
                ShowError(win, "A task with this name already exists");
                return true;
            }

            return false;

        }

        public static bool IsValidTaskName(ClientWindow win, string sTaskName)
        {

            // Returns false at the first invalid character and shows the error against the given
            // window.
            if (!ValidationHelper.IsValidFileName(sTaskName))
            {
                ShowError(win, "The Task name contains some invalid characters.");
                return false;
            }

            return true;
        }

        #endregion

    }
}
