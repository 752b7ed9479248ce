/*
 * Shows one page of the system log at a time, fetched from the injected service using the stored
 * object ID, entry-type filter, page number and page size. The constructor loads the first page,
 * and the Next and Back handlers change the page number and reload. Populate does the fetch inside
 * RunAction, keeps the page number the service reports, and assigns the result to the bound
 * systemLogView property through the dispatcher. SetFilter only stores the filter, so callers must
 * call Populate afterwards to see its effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Torroto.Core.ManagementServices;
using Torroto.Core.Exceptions;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio.UserControls
{
  public partial class SystemLog : TorrotoBaseUserControl
  {
    public static readonly DependencyProperty systemLogViewProperty =
      DependencyProperty.Register("systemLogView", typeof(SystemLogView), typeof(SystemLog), new UIPropertyMetadata(null));
    public SystemLogView systemLogView
    {
      get { return (SystemLogView)GetValue(systemLogViewProperty); }
      set { SetValue(systemLogViewProperty, value); }
    }

    /// <summary>
    /// Zero-based page index; PrevPage never takes it below 0, and each fetch overwrites it with
    /// the page the service returned.
    /// </summary>
    private int iPageNum = 0;
    private int iPageSize = 16;
    private ISystemLogManagementService systemLogService;

    private string sObjectID = string.Empty;
    private SystemLogEntryTypeEnum? entryType = null;

    public SystemLog(System.Windows.Window window, ISystemLogManagementService systemLogService)
    {
      InitializeComponent();

      DataContext = this;
      ContainingWindow = window;
      this.systemLogService = systemLogService;

      Populate();

    }

    /// <summary>
    /// Does not refresh or reset iPageNum, so the next Populate asks for the current page under the
    /// new filter.
    /// </summary>
    internal void SetFilter(string sObjectID, SystemLogEntryTypeEnum? entryType)
    {
      this.sObjectID = sObjectID;
      this.entryType = entryType;
    }

    internal void Populate()
    {

      this.RunAction(delegate()
      {
        SystemLogView logView = systemLogService.GetSystemLog(this.sObjectID, this.entryType, iPageNum, iPageSize);
        // The requested page and the returned page can differ, so the counter follows whatever
        // page the service actually delivered.
        iPageNum = logView.Page;

        // The bound property is set through the dispatcher so the binding update happens on the UI
        // thread.
        this.Dispatcher.Invoke(new Action(delegate()
        {
          this.systemLogView = logView;
        }));

      });

    }

    private void NextPage()
    {
      // Moves forward only once a page has loaded and that page is not flagged as the last one.
      if (systemLogView != null && !systemLogView.LastPage)
      {
        iPageNum++;
        Populate();
      }
    }

    private void PrevPage()
    {
      if (iPageNum > 0)
      {
        iPageNum--;
        Populate();
      }
    }

    private void btnNext_Click(object sender, RoutedEventArgs e)
    {
      NextPage();
    }

    private void btnBack_Click(object sender, RoutedEventArgs e)
    {
      PrevPage();
    }

    protected override void UpdateStatus()
    {
      base.UpdateStatus();
    }

    private void lvSystemLog_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // Double-clicking anything that is not a log row, such as empty space, opens no dialog.
      if (this.lvSystemLog.SelectedItem is SystemLogViewItem)
      {
        SystemLogEntry logEntry = new SystemLogEntry((SystemLogViewItem)this.lvSystemLog.SelectedItem);
        logEntry.ShowDialog();
      }
    }
  }
}
