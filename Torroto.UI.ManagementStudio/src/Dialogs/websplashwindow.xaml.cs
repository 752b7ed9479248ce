/*
 * Shows a web page in a splash window by hosting an embedded Gecko browser control in the WPF
 * panel, then centers the window over the client window once layout has run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Torroto.UI.ManagementStudio.Dialogs
{
  /// <summary>
  /// Interaction logic for WebSplashWindow.xaml
  /// </summary>
  public partial class WebSplashWindow : TorrotoBaseWindow
  {
    WindowsFormsHost WebBrowserHost = null;
    Gecko.GeckoWebBrowser webBrowser = null;
    ClientWindow ClientWindow = null;
    string sUrl = string.Empty;

    public WebSplashWindow(ClientWindow clientWindow,string sUrl)
    {
      InitializeComponent();
      // The URL must be stored before InitWebBrowser, which navigates to it immediately.
      this.sUrl = sUrl;
      InitWebBrowser();
      this.ClientWindow = clientWindow;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // ActualWidth and ActualHeight are only measured after layout, which is why centering waits
      // for Loaded rather than running in the constructor.
      this.Left = ClientWindow.Left + (ClientWindow.Width - this.ActualWidth) / 2;
      this.Top = ClientWindow.Top + (ClientWindow.Height - this.ActualHeight) / 2;
    }

    private void InitWebBrowser()
    {
      // The null check means the host and browser are built only once per window.
      if (webBrowser == null)
      {
          WebBrowserHost = new WindowsFormsHost();
          this.webBrowser = new Gecko.GeckoWebBrowser();
          this.webBrowser.Width = 720;
          this.webBrowser.Height = 400;
          // Forces the WinForms control's handle to exist before it is hosted and navigated.
          this.webBrowser.CreateControl();
          WebBrowserHost.Child = this.webBrowser;
          pnlWebBrowser.Children.Clear();
          pnlWebBrowser.Children.Add(WebBrowserHost);
          webBrowser.Navigate(this.sUrl);
      }
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }
  }
}
