/*
 * Shows the live state of the backup array selected in the containing server window. The
 * constructor caches the server service and makes the control its own DataContext so the XAML can
 * bind to ArrayStateInformation. It then calls the base EnableStatus with 1000, which leads to
 * UpdateStatus being overridden here to refresh that property. Failed refreshes are swallowed, so
 * the last good value stays on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torroto.UI.ManagementStudio.UserControls;
using Torroto.Core.ManagementServices;
using Torroto.Core.Backup;
using System.Windows.Threading;
using Torroto.Core.ManagementServices.Server;

namespace Torroto.UI.ManagementStudio.UserControls
{
	/// <summary>
	/// Interaction logic for ArrayStatus.xaml
	/// </summary>
	public partial class ArrayStatus : TorrotoServerUserControl
    {
        private IServerManagementService serverService;
        #region Constructors

        public ArrayStatus(Window containingWindow)
        {
            ContainingWindow = containingWindow;
            // The service is read once here, so later refreshes keep using this instance even if
            // the window's service changes.
            serverService = ContainingServerWindow.ServerService;
            // DataContext is set before InitializeComponent so bindings find this control as soon
            // as the XAML loads.
            DataContext = this;
            InitializeComponent();
            EnableStatus(1000);
        }

        #endregion

        #region Members

        private BackupArrayConfiguration ArrayConfig
        {
            get { return ContainingServerWindow.SelectedArray; }
        }

        #region Dependency Properties

        public static readonly DependencyProperty ArrayStateInformationProperty = DependencyProperty.Register(
            "ArrayStateInformation",
            typeof(ArrayStateInformation),
            typeof(ArrayStatus),
            new UIPropertyMetadata(null));

        public ArrayStateInformation ArrayStateInformation
        {
            get { return (ArrayStateInformation)GetValue(ArrayStateInformationProperty); }
            set { SetValue(ArrayStateInformationProperty, value); }
        }

        #endregion

        #endregion

        #region Methods

        protected override void UpdateStatus()
        {
            try
            {
                // Dependency properties can only be set on the control's own thread, so the fetch
                // and assignment are marshalled through the Dispatcher.
                Dispatcher.Invoke((Action)(() => 
                    {
                        try
                        {
                            // The array ID is read from SelectedArray on each refresh, so it
                            // follows selection changes; a null selection or a service error is
                            // caught and the previous value is kept.
                            ArrayStateInformation = serverService.GetArrayStateInformation(ContainingServerWindow.SelectedArray.ID);
                        }
                        catch { }
                    }
                ));
            }
            catch { }
        }

        #endregion
    }
}
