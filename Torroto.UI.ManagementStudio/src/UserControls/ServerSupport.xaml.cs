/*
 * Support page of the server window. Its link asks the server service to build a diagnostic file
 * set. The click handler sets the wait cursor, status text and progress, then hands
 * BeginDiagnostic and EndDiagnostic to RunAction. The result passes between the two through
 * bDiagnosticResult, and EndDiagnostic reports it and clears the busy state.
 */
using System.Windows;
using System.Windows.Input;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Server support page: builds the diagnostic file set on the server.
    /// </summary>
    public partial class ServerSupport : TorrotoServerUserControl
    {
        /// <summary>
        /// Written by BeginDiagnostic and read by EndDiagnostic. It stays false unless the service
        /// returns true.
        /// </summary>
        private bool bDiagnosticResult;

        public ServerSupport(Window containingWindow)
        {
            InitializeComponent();
            ContainingWindow = containingWindow;
        }

        private void lnkDiagnosticFileSet_Click(object sender, RoutedEventArgs e)
        {
            ContainingServerWindow.SetCursor(Cursors.Wait);
            ContainingServerWindow.SetStatus("Building diagnostic files");
            ContainingServerWindow.ShowStatusProgress();
            // The cursor and progress set above are undone only in EndDiagnostic.
            RunAction(BeginDiagnostic, EndDiagnostic);
        }

        private void BeginDiagnostic()
        {
            bDiagnosticResult = ContainingServerWindow.ServerService.CreateServerDiagnosticFileSet();
        }

        private void EndDiagnostic()
        {
            // The finally restores the cursor and hides the progress even if showing a message
            // throws.
            try
            {
                if (bDiagnosticResult)
                {
                    ContainingServerWindow.SetStatus("Diagnostic files created on the server");
                    UiHelper.ShowMessage(ContainingWindow, "The diagnostic file set has been created on the server.  Please zip it and send it to Torroto Support.", MessageBoxImage.None);
                }
                else
                {
                    ContainingServerWindow.SetStatusError("There was an error when creating the diagnostic file set.");
                    UiHelper.ShowError(ContainingWindow, "There was an error when creating the diagnostic file set.  Please contact Torroto Support for further help");
                }
            }
            finally
            {
                ContainingServerWindow.SetCursor(Cursors.Arrow);
                ContainingServerWindow.HideStatusProgress();
            }
        }
    }
}
