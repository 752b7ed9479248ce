/*
 * Shows the backup arrays of a server by merging the items the server reports with the arrays in
 * the local ServerConfig. UpdateStatusData rebuilds a private list, and UpdateStatus publishes it
 * to the Arrays dependency property, which the XAML binds through DataContext = this. The button
 * handlers open the create or edit array views, or remove an array from the local configuration. A
 * removed array is then flagged Deleted on the next data refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

using Torroto.Core.Backup;
using Torroto.Core.ManagementServices.Server;
using Torroto.Core.Exceptions;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for ArrayList.xaml
    /// </summary>
    public partial class ArrayList : TorrotoServerUserControl
    {
        /// <summary>
        /// Bound list of rows. It is only assigned from UpdateStatus.
        /// </summary>
        public IEnumerable<BackupArrayViewItem> Arrays
        {
            get { return (IEnumerable<BackupArrayViewItem>)GetValue(ArraysProperty); }
            set { SetValue(ArraysProperty, value); }
        }
        public static readonly DependencyProperty ArraysProperty =
            DependencyProperty.Register("Arrays", typeof(IEnumerable<BackupArrayViewItem>), typeof(ArrayList),
            new UIPropertyMetadata(null));
        /// <summary>
        /// Working list, replaced on each data refresh and published separately.
        /// </summary>
        List<BackupArrayViewItem> arrays = new List<BackupArrayViewItem>();

        /// <summary>
        /// Holds the configuration reference read at construction. Deleting an array edits its
        /// Arrays collection directly.
        /// </summary>
        ServerConfiguration ServerConfig;

        public ArrayList(Window containingWindow)
        {
            InitializeComponent();

            ContainingWindow = containingWindow;
            ServerConfig = ContainingServerWindow.ServerConfig;

            this.DataContext = this;

            // Turns on status refreshing in the base class, with 1000 as the argument. The two
            // overrides below supply the data step and the publishing step.
            this.EnableStatus(1000);
        }

        /// <summary>
        /// Rebuilds the local list only; UpdateStatus publishes it. Server items missing from
        /// ServerConfig.Arrays are flagged Deleted and then dropped unless IsDeletedItem keeps
        /// them. Configured arrays the server does not report are added as New in NotStarted.
        /// </summary>
        protected override void UpdateStatusData()
        {
            arrays = ContainingServerWindow.ServerService.GetAllArrayViewItems();

            // Example: the server reports A and B, but the configuration has only A, perhaps after
            // a Delete here. B is then flagged Deleted.
            arrays.Where(arrayViewItem => ServerConfig.Arrays.Where(array => array.ID == arrayViewItem.ArrayID).Count() == 0)
                .ToList()
                .ForEach(arrayViewItem => arrayViewItem.Deleted = true );

            // ToList takes a snapshot first, because removing items from arrays while the Where
            // query is still enumerating it would throw.
            arrays.Where(array => array.Deleted == true && IsDeletedItem(array.ArrayID) == false).ToList().ForEach(array => arrays.Remove(array));

            foreach (BackupArrayConfiguration arrayConfig in ServerConfig.Arrays)
            {
                // Adds a placeholder only when no item with this ID exists, so nothing is
                // duplicated. Example: the configuration has A and C, and the server reports only
                // A, so C is added.
                if ((from a in arrays where a.ArrayID == arrayConfig.ID select a).FirstOrDefault() == null)
                {
                    BackupArrayViewItem arrayViewItem = new BackupArrayViewItem();
                    arrayViewItem.ArrayID = arrayConfig.ID;
                    arrayViewItem.ArrayName = arrayConfig.Name;
                    arrayViewItem.State = Core.Task.TaskStateEnum.NotStarted;
                    arrayViewItem.New = true;
                    arrays.Add(arrayViewItem);
                }
            }
        }

        protected override void UpdateStatus()
        {
            try
            {
                // Skips publishing while the left button is held over the list, so a click or drag
                // is not interrupted by a new list. The data is published on a later refresh.
                if (!lstArrays.IsMouseOver || Mouse.LeftButton != MouseButtonState.Pressed)
                    Arrays = arrays;
            }
            catch
            {

            }
        }

        private void btnAddArray_Click(object sender, RoutedEventArgs e)
        {
            NewArray newArray = new NewArray(ContainingServerWindow, ContainingServerWindow.ServerService, ContainingServerWindow.ServerConfig);
            newArray.ShowDialog();

            // Navigates only when the name and both folder paths are non-blank. Otherwise the
            // dialog's result is ignored.
            if (!String.IsNullOrWhiteSpace(newArray.ArrayName) && !String.IsNullOrWhiteSpace(newArray.ArrayFolder.Path) && !String.IsNullOrWhiteSpace(newArray.ArrayInformationFolder.Path))
            {
                ContainingServerWindow.NavigateForCreateArray(newArray.ArrayName, newArray.ArrayFolder, newArray.ArrayInformationFolder, newArray.KeepArrayDBInProgramData);
                return;
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            BackupArrayViewItem arrayViewItem = null;
            try
            {
                arrayViewItem = (BackupArrayViewItem)((Button)sender).CommandParameter;
                ContainingServerWindow.NavigateForEditArray(arrayViewItem.ArrayID);
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error editing array");
                ExceptionHandler.HandleException(ex, false, "ArrayList.btnEdit_Click");
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            BackupArrayViewItem arrayViewItem = null;
            try
            {
                arrayViewItem = (BackupArrayViewItem)((Button)sender).CommandParameter;

                // Finds the configured array behind the row. Rows that exist only on the server
                // give null, and then nothing happens.
                BackupArrayConfiguration bac = (from a in ServerConfig.Arrays where a.ID == arrayViewItem.ArrayID select a).FirstOrDefault();

                if (bac != null)
                {
                    if (UiHelper.Confirm("Are you sure you wish to delete \"{0}\"?", bac.Name))
                    {
                        if (bac != null)
                            ServerConfig.Arrays.Remove(bac);
                    }
                }
            }
            catch (Exception ex)
            {
                UiHelper.ShowException(ex, "Error deleting array");
                ExceptionHandler.HandleException(ex, false, "ArrayList.btnDelete_Click");
            }
        }
    }
}
