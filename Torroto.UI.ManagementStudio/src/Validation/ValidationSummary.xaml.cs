using System.Collections.ObjectModel;
using System.Windows;

namespace Torroto.UI.ManagementStudio.Validation
{
    /// <summary>
    /// Lists the errors and warnings a validator adds; the user cancels or saves anyway.
    /// </summary>
    public partial class ValidationSummary : Window
    {
        public ObservableCollection<ValidationMessage> Messages { get; private set; }

        /// <summary>
        /// True only when the user pressed "Save anyway".
        /// </summary>
        public bool SaveAnyway { get; private set; }

        public ValidationSummary(Window owner)
        {
            InitializeComponent();
            Owner = owner;
            Messages = new ObservableCollection<ValidationMessage>();
            DataContext = this;
        }

        /// <summary>
        /// sObjectName is the task or other object concerned, null for global settings.
        /// </summary>
        public void AddError(string sObjectName, string sMessage)
        {
            Messages.Add(new ValidationMessage { ObjectName = sObjectName, Message = sMessage, MessageType = ValidationMessageTypeEnum.Error });
        }

        public void AddWarning(string sObjectName, string sMessage)
        {
            Messages.Add(new ValidationMessage { ObjectName = sObjectName, Message = sMessage, MessageType = ValidationMessageTypeEnum.Warning });
        }

        private void btnSaveAnyway_Click(object sender, RoutedEventArgs e)
        {
            SaveAnyway = true;
            Close();
        }
    }
}
