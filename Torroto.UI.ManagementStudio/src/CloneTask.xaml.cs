namespace Torroto.UI.ManagementStudio
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Torroto.Core.ManagementServices;
    using Torroto.Core.Services;
    using Torroto.Core.Backup;

    /// <summary>
    /// Interaction logic for CloneTask.xaml
    /// </summary>
    public partial class CloneTask : Window
    {
        public string CloneName { get; set; }
        public bool CloneDestination { get; set; }
        public BackupTaskConfiguration SourceTask { get; set; }

        /// <summary>
        /// The XAML fixes Width and Height (400 x 250), so the window can be centred before it is
        /// shown. Example: parent Left 0, Width 1000 gives Left 300. A null parent throws inside
        /// the try and the default position is kept.
        /// </summary>
        public CloneTask(Window parent)
        {
            this.InitializeComponent();
            this.CloneDestination = false;
            this.PopulateTaskCombo();
            this.DataContext = this;

            try
            {
                this.Left = parent.Left + (parent.Width - this.Width) / 2;
                this.Top = parent.Top + (parent.Height - this.Height) / 2;
            }
            catch { }

        }

    	/// <summary>
    	/// Cancel leaves SourceTask null and CloneName empty.
    	/// </summary>
    	private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.CloneName = string.Empty;
            this.Close();
        }

    	private void btnClone_Click(object sender, RoutedEventArgs e)
        {
            // ReferenceEquals matches only the exact string instance added to the combo from
            // t.Name. The placeholder item or no selection leaves SourceTask null, which callers
            // must check.
            this.SourceTask = (from t in ClientWindow.ClientConfig.Tasks where object.ReferenceEquals(t.Name, this.cmbSourceTask.SelectedValue) select t).FirstOrDefault();
            this.Close();

        }

        private void PopulateTaskCombo()
        {
            // The placeholder sits at index 0 and is selected by default, so no task is chosen
            // until the user picks one.
            this.cmbSourceTask.Items.Add("Please select...");
            foreach (BackupTaskConfiguration t in ClientWindow.ClientConfig.Tasks)
            {
                this.cmbSourceTask.Items.Add(t.Name);
            }
            this.cmbSourceTask.SelectedValue = this.cmbSourceTask.Items[0];
        }
    }
}
