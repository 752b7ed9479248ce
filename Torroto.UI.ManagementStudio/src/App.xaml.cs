using System.Linq;
using System.Windows;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// TorrotoUIManagementStudio.exe [edit-package.xml]: the connect window, or with a file the
    /// console that the connect window opens from it.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            if (e.Args.Length > 0)
            {
                ConnectWindow.LaunchFile = e.Args[0];
            }

            // With a launch file the window opens the console and closes itself in its
            // constructor; a closed window has left Windows and cannot be shown. It is shown
            // when no file was given, or when opening the file failed.
            ConnectWindow window = new ConnectWindow();
            if (Windows.Cast<Window>().Contains(window))
            {
                window.Show();
            }
        }
    }
}
