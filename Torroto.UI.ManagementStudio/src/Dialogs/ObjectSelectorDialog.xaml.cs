/*
 * Code-behind for a WPF window whose constructor only loads its XAML-defined layout; it adds no
 * behavior of its own.
 */
using Torroto.UI.ManagementStudio.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace Torroto.UI.ManagementStudio.Dialogs
{
    /// <summary>
    /// Interaction logic for ObjectSelectorDialog.xaml
    /// </summary>
    public partial class ObjectSelectorDialog : Window
    {
        public ObjectSelectorDialog()
        {
            InitializeComponent();
        }
    }
}
