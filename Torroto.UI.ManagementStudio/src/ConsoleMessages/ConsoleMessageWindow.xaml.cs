/*
 * Shows one console message by making it the DataContext that the XAML bindings read. The close
 * button only closes the window.
 */
using System.Windows;
using System.Windows.Controls;




using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.ConsoleMessages
{
    /// <summary>
    /// Interaction logic for ConsoleMessageWindow.xaml
    /// </summary>
    public partial class ConsoleMessageWindow : Window
    {
        public ConsoleMessageWindow(Window opener, ConsoleMessage consoleMessage, IConsoleMessageService consoleMessageService)
        {
            InitializeComponent();
            this.DataContext = consoleMessage;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
