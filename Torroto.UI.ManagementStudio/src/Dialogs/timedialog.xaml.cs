/*
 * Lets the user pick a period as whole days, hours and minutes from three drop-downs, and exposes
 * the choice through the public TimeSpan field. The prompt text binds through the Message
 * dependency property, with the window as its own data context. After the window closes, callers
 * read TimeSpan and treat TimeSpan.MinValue as no period chosen.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Torroto.UI.ManagementStudio.Dialogs
{
    /// <summary>
    /// Interaction logic for TimeDialog.xaml
    /// </summary>
    public partial class TimeDialog : Window
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(TimeDialog), new UIPropertyMetadata(""));

        private Window ParentWindow = null;
        public string Message
        {
            get
            {
                return (string)GetValue(MessageProperty);
            }
            set
            {
                SetValue(MessageProperty, value);
            }
        }
        /// <summary>
        /// MinValue is the "nothing chosen" sentinel; OK replaces it only when all three selections
        /// are present, and Cancel or a failed OK resets it.
        /// </summary>
        public TimeSpan TimeSpan = TimeSpan.MinValue;

        public TimeDialog(string sMessage,Window parent)
        {
            InitializeComponent();
            DataContext = this;
            this.Message = sMessage;
            this.ParentWindow = parent;
            PopulateDropDowns();
            cmbDays.Focus();
            try
            {
                // Centers over the parent: a parent with Left 100 and Width 800 and a 300-wide
                // dialog gives Left 350; a null parent throws here, and the window keeps its
                // default position.
                this.Left = parent.Left + (parent.Width - this.Width) / 2;
                this.Top = parent.Top + (parent.Height - this.Height) / 2;
            }
            catch
            {
            }
        }

        private void PopulateDropDowns()
        {
            // Ranges are days 0–365, minutes 0–59 and hours 0–23, so each field stays within what
            // the TimeSpan constructor accepts for a single unit.
            for (int i = 0; i < 366; i++)
            {
                cmbDays.Items.Add(i);
            }
            for (int i = 0; i < 60; i++)
            {
                cmbMinutes.Items.Add(i);
            }
            for (int i = 0; i < 24; i++)
            {
                cmbHours.Items.Add(i);
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty selection makes SelectedValue null and the unboxing cast throws, which
                // lands in the catch and keeps the dialog open; 1 day, 2 hours and 30 minutes
                // yields 1.02:30:00.
                int iDays = (int)cmbDays.SelectedValue;
                int iHours = (int)cmbHours.SelectedValue;
                int iMinutes = (int)cmbMinutes.SelectedValue;
                TimeSpan = new TimeSpan(iDays, iHours, iMinutes, 0);
                this.Close();
            }
            catch (Exception)
            {
                UiHelper.ShowError(ParentWindow, "Invalid time period");
                TimeSpan = TimeSpan.MinValue;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            TimeSpan = TimeSpan.MinValue;
            this.Close();
        }
    }
}
