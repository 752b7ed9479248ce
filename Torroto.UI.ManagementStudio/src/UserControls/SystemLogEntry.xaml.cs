using System.Windows;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.UserControls
{
    /// <summary>
    /// Shows the details of one system log entry.
    /// </summary>
    public partial class SystemLogEntry : Window
    {
        public SystemLogEntry(SystemLogViewItem entry)
        {
            InitializeComponent();
            DataContext = entry;
        }
    }
}
