/*
 * Shows the client's configured backup tasks and lets the user add, edit, run or abort, delete and
 * clone them, with an embedded web page shown in place of the list when it is empty. A periodic
 * status cycle drives the list. UpdateStatusData fetches the task items from the client service
 * into the tasks field, and UpdateStatus merges that list with ClientConfig.Tasks and publishes it
 * through the Tasks dependency property. UpdateStatusData must therefore run before UpdateStatus
 * has anything to merge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;
using Torroto.Cloud.Common;
using Torroto.UI.ManagementStudio.Dialogs;
using Gecko;

namespace Torroto.UI.ManagementStudio.UserControls
{
  /// <summary>
  /// Interaction logic for TaskList.xaml
  /// </summary>
  public partial class TaskList : TorrotoClientUserControl
  {
    /// <summary>
    /// Backs the Tasks property that the XAML binds to through the DataContext set in the
    /// constructor; its default is null until UpdateStatus assigns the merged tasks field.
    /// </summary>
    public static readonly DependencyProperty TasksProperty = DependencyProperty.Register(
      "Tasks", typeof(List<BackupTaskViewItem>), typeof(TaskList), new UIPropertyMetadata(null));

    public List<BackupTaskViewItem> Tasks
    {
      get { return (List<BackupTaskViewItem>)GetValue(TasksProperty); }
      set { SetValue(TasksProperty, value); }
    }

    /// <summary>
    /// Set on each UpdateStatus pass; it stays false until the first pass that finds task data.
    /// </summary>
    public static readonly DependencyProperty ShowIntroWindowProperty = DependencyProperty.Register(
      "ShowIntroWindow", typeof(bool), typeof(TaskList), new PropertyMetadata(false));

    public bool ShowIntroWindow
    {
      get { return (bool)GetValue(ShowIntroWindowProperty); }
      set { SetValue(ShowIntroWindowProperty, value); }
    }

    private GeckoWebBrowser webBrowser;

    /// <summary>
    /// Period value passed to EnableStatus when the control is constructed.
    /// </summary>
    private const int iStatusPeriod = 500;
    private ClientConfiguration ClientConfig { get; set; }
    /// <summary>
    /// Stays true until the first UpdateStatus pass that runs while visible with task data, so the
    /// intro page cannot appear before any status has arrived.
    /// </summary>
    private bool bPendingInitialStatus = true;
    private bool bForceIntroWindow = false;
    /// <summary>
    /// Menu button currently highlighted; SetHighlightedMenu keeps at most one highlighted.
    /// </summary>
    private TorrotoMenuButton activeButton;


    /// <summary>
    /// Latest list from the client service; it is null until UpdateStatusData first runs, and
    /// UpdateStatus edits it in place.
    /// </summary>
    private List<BackupTaskViewItem> tasks;

    /// <summary>
    /// ClientConfig is assigned before EnableStatus so that status passes can read the
    /// configuration.
    /// </summary>
    public TaskList(ClientConfiguration clientConfig, Window containingWindow)
    {
      InitializeComponent();
      ContainingWindow = containingWindow;
      this.DataContext = this;
      ClientConfig = clientConfig;
      EnableStatus(iStatusPeriod);
    }

    /// <summary>
    /// The argument must be non-null because it is dereferenced; the previous button, if any, is
    /// unhighlighted first.
    /// </summary>
    private void SetHighlightedMenu(TorrotoMenuButton button)
    {
      if (activeButton != null)
      {
        activeButton.IsHighlighted = false;
      }

      button.IsHighlighted = true;
      activeButton = button;
    }

    /// <summary>
    /// A blank or cancelled name ends the click with no action; duplicate or invalid names stop
    /// before navigating to the task editor.
    /// </summary>
    private void btnAddJob_Click(object sender, RoutedEventArgs e)
    {
      string sName = UiHelper.GetObjectNameFromUser("Enter task name:", ContainingWindow);

      if (!string.IsNullOrWhiteSpace(sName))
      {
        if (UiHelper.IsDuplicateTaskName(ContainingClientWindow, sName))
        {
          return;
        }
        if (!UiHelper.IsValidTaskName(ContainingClientWindow, sName))
        {
          return;
        }

        // Change the window to the Edit Task window
        ContainingClientWindow.NavigateForCreateTask(sName);
      }
    }

    private void btnEdit_Click(object sender, RoutedEventArgs e)
    {
      BackupTaskViewItem task = null;
      // The button's CommandParameter carries the row's view item; the cast throws if it holds
      // anything else.
      task = (BackupTaskViewItem)(((Button)sender).CommandParameter);
      ContainingClientWindow.NavigateForEditTask(task.TaskID);
    }

    private void btnExpandView_Click(object sender, RoutedEventArgs e)
    {
      // In WPF, a NaN height means Auto, so the list grows to fit all its rows.
      lstTasks.Height = double.NaN;
    }

    private void btnRun_Click(object sender, RoutedEventArgs e)
    {
      BackupTaskViewItem task = null;
      task = (BackupTaskViewItem)(((Button)sender).CommandParameter);
      // Only a task in the NotStarted state can be started; any other state is treated as running and
      // offers an abort instead.
      if (task.State == Torroto.Core.Task.TaskStateEnum.NotStarted)
      {
        // Trigger backup
        ContainingClientWindow.ClientService.TriggerBackup(task.TaskID);
      }
      else
      {
        // Give option to cancel backup.
        BackupTaskConfiguration backupTask = ClientConfig.Tasks.Single(t => t.ID == task.TaskID);
        // Single requires exactly one configured task with this ID and throws otherwise.
        if (UiHelper.Confirm("Do you wish to abort task \"{0}\"?", backupTask.Name))
        {
          ContainingClientWindow.ClientService.AbortBackup(task.TaskID);
        }
      }
    }




    /// <summary>
    /// Only tasks found in the configuration and in the NotStarted state are removed. The ID is
    /// recorded with AddDeletedItem before it is removed from ClientConfig.Tasks, which decides how
    /// UpdateStatus later treats the row.
    /// </summary>
    private void btnDelete_Click(object sender, RoutedEventArgs e)
    {
      BackupTaskViewItem task = null;
      task = (BackupTaskViewItem)(((Button)sender).CommandParameter);

      var taskConfiguration = ClientConfig.Tasks.Where(t => t.ID == task.TaskID).FirstOrDefault();

      if (taskConfiguration != null)
      {

        // Running tasks cannot be deleted, only tasks in the NotStarted state.
        if (task.State == Torroto.Core.Task.TaskStateEnum.NotStarted)
        {
          if (UiHelper.Confirm("Are you sure you wish to delete \"{0}\"?", taskConfiguration.Name) && taskConfiguration != null)
          {
            AddDeletedItem(taskConfiguration.ID);
            ClientConfig.Tasks.Remove(taskConfiguration);

          }
        }
        else
        {
          UiHelper.ShowError(ContainingWindow, "You cannot delete a running task");
        }
      }
    }

    protected override void UpdateStatusData()
    {
      // Replaces the tasks field with the service's current items; UpdateStatus consumes it on its
      // next pass.
      tasks = ContainingClientWindow.ClientService.GetAllBackupTaskItems();
    }

    protected override void UpdateStatus()
    {
      try
      {
        // Counts the rows already displayed, before this pass merges anything. For example, the
        // first pass gives false whatever the count, while a later pass with zero rows gives true.
        ShowIntroWindow = !bPendingInitialStatus && ((lstTasks.Items.Count == 0) || (bForceIntroWindow));
        if (ShowIntroWindow)
        {
          InitWebBrowser();
        }

        // Skip the update while the mouse button is pressed over the task list.
        if (lstTasks.Items.Count > 0 && lstTasks.IsMouseOver && Mouse.LeftButton == MouseButtonState.Pressed)
        {
          // Returning here leaves Tasks and the pending flag unchanged until a later pass finds
          // the button released.
          return;
        }


        // If we are visible, and the task data is avaliable then get it
        if (Visibility == Visibility.Visible && tasks != null)
        {

          // just mark the deleted
          tasks.Where(taskViewItem => (
            ClientConfig.Tasks.Where(task => task.ID == taskViewItem.TaskID).Count() == 0)
            ).ToList().ForEach(taskViewItem => taskViewItem.Deleted = true);

          // collect the deleted.
          List<BackupTaskViewItem> deletedTasks = tasks.Where(taskViewItem => (taskViewItem.Deleted) && (!IsDeletedItem(taskViewItem.TaskID))).ToList();



          // remove deleted items from our list
          deletedTasks.ForEach(task => tasks.Remove(task));

          // Iterate through each Task
          foreach (BackupTaskConfiguration taskConfig in ClientConfig.Tasks)
          {
            // Do we already have that task in the list?
            BackupTaskViewItem existingTaskItem = tasks.Where(t => t.TaskID == taskConfig.ID).FirstOrDefault();

            // Any configured task the service has not reported gets a placeholder row. For
            // example, with configured IDs A and B and service items for A only, a row for B is
            // appended.
            if (existingTaskItem == null)
            {
              // No, add it to the list
              BackupTaskViewItem newTaskItem = new BackupTaskViewItem();
              newTaskItem.TaskID = taskConfig.ID;
              newTaskItem.TaskName = taskConfig.Name;
              // A configured task with no status yet is shown as NotStarted and marked New until the
              // service reports it.
              newTaskItem.State = Torroto.Core.Task.TaskStateEnum.NotStarted;
              newTaskItem.New = true;
              tasks.Add(newTaskItem);
            }
          }

          // Before this assignment, service items whose IDs are missing from ClientConfig.Tasks
          // were flagged Deleted. Flagged items whose IDs were recorded through AddDeletedItem
          // stay in the list, while other flagged items were removed from it.
          Tasks = tasks;

          // Cleared only after a complete merge, which lets the intro page show from the next pass
          // onward.
          bPendingInitialStatus = false;
        }


      }
      catch (Exception)
      {
      }     
    }

    private void ShowHelpWindow()
    {
      // Opens a modal splash window on a fixed help page.
      WebSplashWindow window = new WebSplashWindow(ContainingClientWindow, "http://docs.product.example/network-wizard");
      window.ShowDialog();
    }

    /// <summary>
    /// Builds and navigates the browser once; after that, webBrowser is non-null and later calls do
    /// nothing. The cloud page is chosen only when a cloud configuration with valid credentials
    /// exists, and the network page otherwise. The client version is appended as a URL fragment.
    /// </summary>
    private void InitWebBrowser()
    {
      if (webBrowser == null)
      {
        string sWebAddress = string.Empty;

        // Get the Web Browser URL depending on what we want to say
        // (Cloud or Network wizard!)
        if (ClientWindow.ClientConfig.CloudConfig != null)
        {
          if (ClientWindow.ClientConfig.CloudConfig.IsValidCloudCredentials)
          {
            sWebAddress = "http://docs.product.example/cloud-wizard";
          }
        }
        if (string.IsNullOrWhiteSpace(sWebAddress))
        {
          sWebAddress = "http://docs.product.example/network-wizard";
        }
        sWebAddress = sWebAddress + "#" + ContainingClientWindow.ClientProperties.Version;

        // Browser messing around!
        System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();

        webBrowser = new GeckoWebBrowser();
        webBrowser.Width = 720;
        webBrowser.Height = 380;
        // Creates the control's handle before it is hosted and navigated.
        webBrowser.CreateControl();
        host.Child = webBrowser;
        pnlWebBrowser.Children.Clear();
        pnlWebBrowser.Children.Add(host);
        // Loads the page without using the browser cache and without adding a history entry.
        webBrowser.Navigate(sWebAddress, GeckoLoadFlags.BypassCache | GeckoLoadFlags.BypassHistory);
      }
    }

    private void btnClone_Click(object sender, RoutedEventArgs e)
    {
      CloneTask window = new CloneTask(ContainingClientWindow);
      window.ShowDialog();
      // Cloning proceeds only when the dialog returned a non-blank name and a source task.
      if ((!string.IsNullOrWhiteSpace(window.CloneName)) && (window.SourceTask != null))
      {
        CloneTaskInput cloneInput = new CloneTaskInput()
        {
          SourceTask = window.SourceTask,
          NewTaskName = window.CloneName,
          CloneDestination = window.CloneDestination
        };

        CloneTask(cloneInput);
      }
    }

    /// <summary>
    /// Applies the same duplicate and validity checks as adding a task, then asks the source task
    /// to produce the clone. On success the clone is added to the configuration, selected and
    /// opened in the editor; otherwise the returned error details are shown.
    /// </summary>
    public void CloneTask(CloneTaskInput cloneInput)
    {
      // Check the validatity of the task name
      if (UiHelper.IsDuplicateTaskName(ContainingClientWindow, cloneInput.NewTaskName))
      {
        return;
      }
      if (!UiHelper.IsValidTaskName(ContainingClientWindow, cloneInput.NewTaskName))
      {
        return;
      }

      // Clone the task
      CloneTaskOutput cloneOutput = cloneInput.SourceTask.CloneTask(cloneInput);
      if (cloneOutput.CloneSuccess)
      {
        ClientWindow.ClientConfig.Tasks.Add(cloneOutput.Clone);
        ContainingClientWindow.SelectedTask = cloneOutput.Clone;
        ContainingClientWindow.NavigateForEditTask(ContainingClientWindow.SelectedTask.ID);
      }
      else
      {
        UiHelper.ShowError(ContainingClientWindow, cloneOutput.ErrorDetails);
      }
    }
  }
}
