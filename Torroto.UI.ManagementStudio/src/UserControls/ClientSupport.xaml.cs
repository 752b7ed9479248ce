/*
 * Support panel for a client window. It opens the activation dialog with the typed license key,
 * clears the backup state of a cluster shared volume named by the user, and asks the client
 * service to build a diagnostic file set. The diagnostic run is split in two and handed to
 * RunAction in this order. BeginDiagnostic stores the service's result in bDiagnosticResult, and
 * EndDiagnostic reads that field to report success or failure. The wait cursor and progress shown
 * before the run are reset in EndDiagnostic.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Torroto.UI.ManagementStudio.Dialogs;
using System.Diagnostics;

namespace Torroto.UI.ManagementStudio.UserControls
{
  public partial class ClientSupport : TorrotoClientUserControl
  {
    /// <summary>
    /// Written by BeginDiagnostic and read by EndDiagnostic, carrying the service's result between
    /// the two steps of the diagnostic run.
    /// </summary>
    bool bDiagnosticResult;

    public ClientSupport(Window containingWindow, bool bActivationFailed=false)
    {
      InitializeComponent();
      ContainingWindow = containingWindow;
    }

    private void btnActivate_Click(object sender, RoutedEventArgs e)
    {
      //Activate
      try
      {
        // Any exception from building or showing the dialog is reported through
        // UiHelper.ShowException rather than leaving the click handler.
        ActivateDialog oDlg = new ActivateDialog(ContainingClientWindow, false);
        // Keys starting with the "TORROTO-CLOUD" prefix are not passed to the dialog, which then
        // opens without a key filled in.
        if( ! this.txtLicenseKey.Text.StartsWith("TORROTO-CLOUD")) 
        {
          oDlg.LicenseKey = this.txtLicenseKey.Text;
        }
        oDlg.ShowDialog();
      }
      catch (System.Exception ex)
      {
        UiHelper.ShowException(ex, "Error attempting activation");
      }
    }

    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // A failure to start the link is swallowed, so the click then has no visible effect.
        Process.Start("http://www.support-portal.example/contact-us");
      }
      catch
      {
      }
    }

    private void lnkClearCsvBackupState_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // An empty or whitespace-only answer skips the service call. A non-blank path is passed on
        // as typed, with no check here that the volume exists.
        string sVol = UiHelper.GetStringFromUser("Enter the cluster volume path \n e.g C:\\ClusterStorage\\Volume1", ContainingWindow);
        if (!String.IsNullOrWhiteSpace(sVol))
        {
          ContainingClientWindow.ClientService.ClusterClearBackupStateForSharedVolume(sVol);
        }
      }
      catch (Exception ex)
      {
        UiHelper.ShowException(ex, "Error attempting to clear backup state");
      }
    }

    private void lnkDiagnosticFileSet_Click(object sender, RoutedEventArgs e)
    {
      // The cursor, status text and progress indicator are set before the work starts.
      // EndDiagnostic's finally block restores the arrow cursor and hides the progress whichever
      // branch it takes.
      ContainingClientWindow.SetCursor(Cursors.Wait);
      ContainingClientWindow.SetStatus("Building diagnostic files");
      ContainingClientWindow.ShowStatusProgress();
      RunAction(BeginDiagnostic, EndDiagnostic);
    }

    private void BeginDiagnostic()
    {
      bDiagnosticResult = ContainingClientWindow.ClientService.CreateClientDiagnosticFileSet();
    }

    private void EndDiagnostic()
    {
      try
      {
        // A false result from CreateClientDiagnosticFileSet gives both a status-bar error and an
        // error dialog. A true result reports the folder on the server where the files were
        // written.
        if (bDiagnosticResult)
        {
          ContainingClientWindow.SetStatus("Diagnostic files created on the server in folder \"Program Files (x86)\\TorrotoSoftware\\Torroto 2.0\\TorrotoDiag\"");
          UiHelper.ShowMessage(ContainingWindow, "The file set has been created.  It can be found on the server in folder \"Program Files (x86)\\TorrotoSoftware\\Torroto 2.0\\TorrotoDiag\" folder.\nPlease zip this folder and send it Torroto Support.", MessageBoxImage.None);
        }
        else
        {
          ContainingClientWindow.SetStatusError("There was an error when creating the diagnostic file set.");
          UiHelper.ShowError(ContainingWindow, "There was an error when creating the diagnostic file set.  Please contact Torroto Support for further help");
        }
      }
      finally
      {
        ContainingClientWindow.SetCursor(Cursors.Arrow);
        ContainingClientWindow.HideStatusProgress();
      }
    }
  }
}
