/*
 * A user control that fills a key-size drop-down and a certificate drop-down. Only the constructor
 * that takes a window loads the XAML and fills them, and it must store ContainingWindow first
 * because PopulateDropDowns reaches the server through ContainingServerWindow. The parameterless
 * constructor does neither.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Torroto.UI.ManagementStudio.UserControls;
using Torroto.Core.Backup;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio.UserControls
{
	/// <summary>
	/// Interaction logic for ArraySecurity.xaml
	/// </summary>
    public partial class ArraySecurity : TorrotoServerUserControl
	{
        /// <summary>
        /// Holds the certificate list last fetched from the server, null until PopulateDropDowns
        /// runs.
        /// </summary>
        public static readonly DependencyProperty CertificatesProperty = DependencyProperty.Register(
            "Certificates",
            typeof(List<CertificateItem>),
            typeof(ArraySecurity),
            new UIPropertyMetadata(null));

        public List<CertificateItem> Certificates
        {
            get { return (List<CertificateItem>)GetValue(CertificatesProperty); }
            set { SetValue(CertificatesProperty, value); }
        }

        public ArraySecurity()
        { }

        public ArraySecurity(Window containingWindow)
        {
            this.InitializeComponent();
            ContainingWindow = containingWindow;
            PopulateDropDowns();
        }

        private void PopulateDropDowns()
        {
            UiHelper.PopulateItemsControl(cmbKeySize, NetworkConfiguration.GetKeySizeOptions());
            Certificates = ContainingServerWindow.ServerService.GetCertificates();
            // The items are cleared before adding, so a repeat call replaces the entries instead
            // of doubling them.
            cmbCert.Items.Clear();
            Certificates.ForEach(c => cmbCert.Items.Add(c));
        }
	}
}
