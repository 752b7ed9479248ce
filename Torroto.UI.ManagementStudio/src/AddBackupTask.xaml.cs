/*
 * Asks for a task name: Create stores the text box contents in TaskName and closes, while Cancel
 * resets TaskName to empty and closes, so an empty TaskName afterwards means cancelled or no name
 * entered.
 */
using System.Windows;

namespace Torroto.UI.ManagementStudio
{
	/// <summary>
	/// Interaction logic for AddBackupTask.xaml
	/// </summary>
	public partial class AddBackupTask : TorrotoDialogWindow
	{
		public string TaskName = string.Empty;

		public AddBackupTask(TorrotoAppWindow window)
			: base(window)
		{
			InitializeComponent();
		}

		private void btnCreate_Click(object sender, RoutedEventArgs e)
		{
			this.TaskName = this.txtTaskName.Text;
			CloseDialog();
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.TaskName = string.Empty;
			CloseDialog();
		}
	}
}
