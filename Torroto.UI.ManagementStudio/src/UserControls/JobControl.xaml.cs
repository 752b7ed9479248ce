/*
 * Shows one backup job's settings as tabs, chosen by menu buttons that put a tab control into the
 * ContentMain slot of contentRegion. The constructor stores the window, task and service, then
 * InitializeTabs builds every tab once. Each click reuses an existing tab instance instead of
 * creating a new one. The highlighted button is kept in one field, so the previous button is
 * un-highlighted whenever a new one is lit. Restore picks the cloud or local restore tab from the
 * task's destination type, and the cloud one is reinitialised every time it is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ServiceModel;

using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Interaction logic for TaskControl.xaml
    /// </summary>
    public partial class JobControl : TorrotoClientUserControl
    {
		#region Properties

		private IClientManagementService ClientService { get; set; }
		private BackupTaskConfiguration Task { get; set; }

		/// <summary>
		/// The currently highlighted menu button; null until InitializeTabs highlights the
		/// files-and-folders button.
		/// </summary>
		TorrotoMenuButton activeButton;
		/// <summary>
		/// Tab instances are built once in InitializeTabs and reused on every click, so whatever a
		/// tab holds survives switching away and back.
		/// </summary>
		TaskFilesAndFolders filesAndFoldersTab;
		TaskDestination destinationTab;
		TaskSchedule scheduleTab;
		TaskLive liveTab;
		BackupTaskStatus statusTab;
		TaskRestore restoreTab;
		TaskCloud cloudTab;
		TaskCloudRestore cloudRestoreTab;
		TaskHyperV hyperVTab;

		#endregion
		#region Constructor
        public JobControl(System.Windows.Window containingWindow, BackupTaskConfiguration task, IClientManagementService clientService)
        {
			// Must run first: InitializeTabs writes to contentRegion and btnHyperV, which exist
			// only after the XAML is loaded.
			this.InitializeComponent();

			// These three assignments must come before InitializeTabs, which passes
			// ContainingWindow, Task and ClientService into the tab constructors.
			this.ContainingWindow = containingWindow;
			this.Task = task;
			this.ClientService = clientService;
			this.InitializeTabs();

			// XAML bindings on this control resolve against the backup task configuration.
			this.DataContext = this.Task;
        }
		#endregion

		#region Methods

		/// <summary>
		/// Un-highlights the previous button (there is none on the first call) before lighting the
		/// new one.
		/// </summary>
		void SetHighlightedMenu(TorrotoMenuButton button)
		{
			if (this.activeButton != null)
				this.activeButton.IsHighlighted = false;
			button.IsHighlighted = true;
			this.activeButton = button;
		}

		/// <summary>
		/// Swaps ContentMain, calling SetInactive on the outgoing control and SetActive on the
		/// incoming one, each only when it derives from TorrotoBaseUserControl.
		/// </summary>
		void SetContentMain(Object control)
		{
			if (this.contentRegion.ContentMain is TorrotoBaseUserControl)
				((TorrotoBaseUserControl)this.contentRegion.ContentMain).SetInactive();
			this.contentRegion.ContentMain = control;
			if (control is TorrotoBaseUserControl)
				((TorrotoBaseUserControl)control).SetActive();
		}
		#endregion
		#region Events

		/// <summary>
		/// Moves only the highlight and leaves the displayed content unchanged.
		/// </summary>
		private void TorrotoMenuButton_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
		}

		/// <summary>
		/// Each tab handler highlights the clicked button, then has its prebuilt tab place itself
		/// into contentRegion under the property name ContentMain.
		/// </summary>
		private void btnFilesAndFolders_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.filesAndFoldersTab.SetAsContent(this.contentRegion, "ContentMain");
		}

		private void btnDestination_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.destinationTab.SetAsContent(this.contentRegion, "ContentMain");
		}

		private void btnSchedule_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.scheduleTab.SetAsContent(this.contentRegion, "ContentMain");
		}

		private void btnStatus_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.statusTab.SetAsContent(this.contentRegion, "ContentMain");
		}


		private void btnLive_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.liveTab.SetAsContent(this.contentRegion, "ContentMain");
		}


		/// <summary>
		/// Cloud-destination tasks get the cloud restore tab; InitTab runs after it is placed, so
		/// the restore config and web page are reloaded on every visit.
		/// </summary>
		private void btnRestore_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);

			if (Task.Destination.DestinationType == BackupDestinationTypeEnum.Cloud)
			{
				this.cloudRestoreTab.SetAsContent(this.contentRegion, "ContentMain");
				this.cloudRestoreTab.InitTab();
			}
			else
			{
				this.restoreTab.SetAsContent(this.contentRegion, "ContentMain");
			}
		}

		private void btnCloud_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.cloudTab.SetAsContent(this.contentRegion, "ContentMain");
		}

		private void btnHyperV_Click(object sender, RoutedEventArgs e)
		{
			this.SetHighlightedMenu((TorrotoMenuButton)sender);
			this.hyperVTab.SetAsContent(this.contentRegion, "ContentMain");
		}

		private void InitializeTabs()
		{
			this.filesAndFoldersTab = new TaskFilesAndFolders(this.ContainingWindow, this.ClientService);
			this.destinationTab = new TaskDestination(this.ContainingWindow, this.ClientService);
			this.scheduleTab = new TaskSchedule(this.ContainingWindow);
			this.liveTab = new TaskLive(this.ContainingClientWindow);
			// Shown before the remaining tabs are built, matching the button highlighted at the
			// end of this method.
			this.contentRegion.ContentMain = this.filesAndFoldersTab;
			this.statusTab = new BackupTaskStatus(this.ContainingWindow, this.Task, this.ClientService);
			this.restoreTab = new TaskRestore(this.ContainingWindow, this.Task, this.ClientService);
			this.cloudTab = new TaskCloud(this.ContainingWindow, this.ClientService);
			this.cloudRestoreTab = new TaskCloudRestore(this.ContainingWindow, this.Task, this.ClientService);
			this.hyperVTab = new TaskHyperV(this.ContainingWindow);

			// Version compares each component as a number, so a service at 2.3.9 is below 2.3.10
			// and loses the Hyper-V button, although the text "2.3.9" would sort after "2.3.10".
			if (this.ContainingClientWindow.ServiceVersion < new Version("2.3.10"))
			{
				this.btnHyperV.Visibility = System.Windows.Visibility.Collapsed;
			}

			this.SetHighlightedMenu(this.btnFilesAndFolders);
		}

		/// <summary>
		/// Reinitialises the cloud restore tab only while it is the displayed content; otherwise
		/// nothing happens, and btnRestore_Click reinitialises it when it is next shown.
		/// </summary>
		public void ResetCloudRestoreTab()
		{
			if (this.contentRegion.ContentMain is TaskCloudRestore)
			{
				this.cloudRestoreTab.InitTab();
			}
		}
		#endregion
	}
}
