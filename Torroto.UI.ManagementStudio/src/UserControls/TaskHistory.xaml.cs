/*
 * Displays the backup history of the selected task and opens single log files from it.
 * SetProperties must run first: it takes the client service and selected task from the containing
 * client window, binds the control to itself and fetches the history via RunAction. The fetched
 * view is set into BackupLog on the dispatcher. Get Log downloads a compressed log, decompresses,
 * caches and opens it.
 */
namespace Torroto.UI.ManagementStudio.UserControls {
	using System;

	using System.Windows;
	using System.Windows.Controls;

	using Torroto.Core;
	using Torroto.Core.Backup;
	using Torroto.Core.ManagementServices;
	using Torroto.Core.ManagementServices.Client;
	using Torroto.Core.Services;

	public partial class TaskHistory : TorrotoClientUserControl {
		/// <summary>
		/// A dependency property, so bindings against this control (its own DataContext) refresh
		/// when the history view is replaced.
		/// </summary>
		public static readonly DependencyProperty BackupLogProperty = DependencyProperty.Register("BackupLog",
			typeof(BackupLogView), typeof(TaskHistory), new UIPropertyMetadata(null));

		public BackupLogView BackupLog {
			get { return (BackupLogView)GetValue(BackupLogProperty); }
			set { SetValue(BackupLogProperty, value); }
		}

		private IClientManagementService						clientService;
		private BackupTaskConfiguration							task;

		public TaskHistory() {
			InitializeComponent();
		}

		internal void SetProperties(Window containingWindow) {
			this.ContainingWindow = containingWindow;

			clientService = this.ContainingClientWindow.ClientService;
			task = this.ContainingClientWindow.SelectedTask;
			this.DataContext = this;
			this.UpdateBackupLog();
		}

		private void UpdateBackupLog() {
			this.RunAction(delegate() {
				BackupLogView logView = clientService.GetBackupTaskHistory(task.ID);
				// Setting a dependency property must happen on the control's dispatcher thread,
				// hence Invoke.
				this.Dispatcher.Invoke(new Action(delegate() {
					this.BackupLog = logView;
					RefreshContext();
				}));
			}, null);
		}

		private void btnUpdateHistory_Click(object sender, RoutedEventArgs e) {
			this.RunAction(delegate() {
				this.UpdateBackupLog();
			}, null);
		}

		private void btnGetLog_Click(object sender, RoutedEventArgs e) {
			// The button's CommandParameter must hold the log file name as a String, or the cast
			// throws.
			String fileName = (String)((Button)sender).CommandParameter;

			byte[] compressedLog = clientService.GetCompressedBackupLogFile(task.ID, fileName);

			// A null download leaves nothing cached or opened.
			if (compressedLog != null) {
				String log = CompressionService.DecompressString(compressedLog, null);

				DocumentCache.StoreLogFile(log, fileName);
				DocumentCache.OpenLogFile(ContainingWindow, fileName);
			}
		}

	}
}
