/*
 * Serves as the base for screens hosted in an app window. It tracks an active flag set during
 * navigation, runs two repeating status hooks, and forwards some calls to the hosting
 * TorrotoAppWindow. EnableStatus starts a DispatcherTimer that calls UpdateStatus on the UI
 * thread, and a threading Timer that calls UpdateStatusData from the thread pool. Each tick pauses
 * its own timer while the hook runs and re-arms it afterwards, so calls to the same hook do not
 * overlap. The UI tick records whether the host is minimized in bIsMinimized, and the data tick
 * reads that field. Dispose stops both timers.
 */
using System;
using System.Linq;

using System.Windows.Controls;
using System.Windows.Input;

using Torroto.Core.ManagementServices;
using System.Windows;
using Torroto.Core;
using System.Threading;
using System.Windows.Threading;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Base for Window Usercontrols
    /// </summary>
    public class TorrotoBaseUserControl : UserControl, IDisposable
    {
        /// <summary>
        /// Must be set by the host. RunAction, the status timers, IsDeletedItem and ServiceVersion
        /// read it, and the last ones cast it to TorrotoAppWindow.
        /// </summary>
        public Window ContainingWindow { get; set; }

        /// <summary>
        /// The period in milliseconds. It is replaced by EnableStatus and reused by the data tick
        /// each time it re-arms its timer.
        /// </summary>
        private int StatusPeriod = 500;

        #region Status Update Timer

        /// <summary>
        /// Calls DisableStatus first, so a repeat call replaces the timers instead of adding more.
        /// For example, EnableStatus(1000) ticks the UI timer at Background priority every second,
        /// and the data timer first fires after 1000 ms and then every 1000 ms.
        /// </summary>
        protected void EnableStatus(int iStatusPeriod)
        {
            DisableStatus();

            StatusPeriod = iStatusPeriod;
            this.statusTimer = new DispatcherTimer(
                TimeSpan.FromMilliseconds(iStatusPeriod),
                DispatcherPriority.Background,
                UpdateStatusTimer,
                this.Dispatcher);

            this.statusDataTimer = new Timer(UpdateStatusDataTimer, null, StatusPeriod, StatusPeriod);
            
            statusTimer.Start();
        }

        /// <summary>
        /// Can be called more than once: each timer is stopped only if present, then cleared.
        /// Clearing statusDataTimer is also what keeps a running data tick from re-arming it.
        /// </summary>
        protected void DisableStatus()
        {
            if (statusTimer != null)
            {
                statusTimer.Stop();
                statusTimer = null;
            }

            if (statusDataTimer != null)
            {
                // Timeout.Infinite halts the timer without disposing it.
                statusDataTimer.Change(Timeout.Infinite, Timeout.Infinite);
                statusDataTimer = null;
            }
        }


        private DispatcherTimer statusTimer;
        private Timer statusDataTimer;
        #endregion

        #region Activate/Deactivate

        /// <summary>
        /// Set by SetActive and cleared by SetInactive. Only the UI tick checks it before calling
        /// UpdateStatus.
        /// </summary>
        private bool bActive = false;

        public bool AmActive
        {
            get { return bActive; }
        }

        public virtual void Activated()
        {
            //content managers will want to override this.
        }

        public virtual void Deactivated()
        {
            //content managers will want to override this.
        }

        /// <summary>
        /// The flag is set before the hook runs, so an Activated override already sees AmActive as
        /// true.
        /// </summary>
        public void SetActive()
        {
            bActive = true;
            Activated();
        }

        public void SetInactive()
        {
            bActive = false;
            Deactivated();
        }

        #endregion

        #region UserControl Navigation

        /// <summary>
        /// SetAsContent calls this on the control being placed. An override that returns false
        /// makes it place nothing and return false.
        /// </summary>
        public virtual bool CanDeactivate()
        {
            return true;
        }

        /// <summary>
        /// Finds a public property on the parent by exact name, for example "ContentMain", saves
        /// its old value, puts this control there and activates it. If no property has that name,
        /// nothing is assigned, yet this control is still activated and true is returned. An
        /// exception is shown to the user and gives false.
        /// </summary>
        public bool SetAsContent(Object parent, String property)
        {
            bool bNavigated = false;

            try
            {
                if (CanDeactivate())
                {
                    var parentProperties = parent.GetType().GetProperties();
                    var prop = parentProperties.Where(p => p.Name == property).FirstOrDefault();
                    Object oContent = null;
                    if (prop != null)
                    {
                        oContent = prop.GetValue(parent, null);

                        prop.SetValue(parent, this, null);
                    }

                    // The control being replaced is deactivated only after the swap, and only if
                    // it derives from this class.
                    if (oContent is TorrotoBaseUserControl)
                    {
                        ((TorrotoBaseUserControl)oContent).SetInactive();
                    }

                    SetActive();

                    bNavigated = true;
                }
            }
            catch (Exception x)
            {
                UiHelper.ShowException(x, "Error navigating away from window");
            }
            return bNavigated;
        }
        #endregion

        /// <summary>
        /// Written by the UI tick and read by the data tick. It starts as false, so data updates
        /// can run before the first UI tick.
        /// </summary>
        private bool bIsMinimized = false;
        /// <summary>
        /// Stops the timer during the work. UpdateStatus runs only when the control is active,
        /// visible and its host is not minimized. Every exception is swallowed, including one from
        /// a missing ContainingWindow.
        /// </summary>
        private void UpdateStatusTimer(Object o, EventArgs e)
        {
            lock (statusTimer)
            {
                try
                {
                    statusTimer.Stop();
                    if (this.AmActive)
                    {

                        try
                        {
                            bIsMinimized = ContainingWindow.WindowState == WindowState.Minimized;

                            try
                            {
                                if (!bIsMinimized && this.IsVisible)
                                {
                                    UpdateStatus();
                                }
                            }
                            catch { }
                        }
                        catch { }
                    }
                }
                finally
                {
                    // Restarting in finally keeps the cycle going after a failed update. Because
                    // Start follows Stop, the next tick comes a full period after this one ends.
                    statusTimer.Start();
                }
            }
        }

        private void UpdateStatusDataTimer(Object o)
        {
            // Read once: Dispose (DisableStatus) clears the field while a tick may be running.
            Timer timer = statusDataTimer;
            if (timer == null) return;
            lock (timer)
            {
                try
                {
                    try
                    {
                        // Pausing the timer keeps a slow UpdateStatusData from being entered again
                        // by the next period.
                        timer.Change(Timeout.Infinite, Timeout.Infinite);

                        try
                        {
                            if (!bIsMinimized && this.IsVisible)
                            {
                                UpdateStatusData();
                            }
                        }
                        catch { }
                    }
                    catch { }
                }
                finally
                {
                    // Only the timer that is still current is re-armed. One that DisableStatus or
                    // a newer EnableStatus has replaced stays stopped.
                    if (timer == statusDataTimer) timer.Change(StatusPeriod, StatusPeriod);

                }
            }
        }


        /// <summary>
        /// Override for UI updates. It is called on the dispatcher thread.
        /// </summary>
        protected virtual void UpdateStatus()
        {
            /*update grid in title bar*/
        }

        /// <summary>
        /// Override for data work. It is called from a thread-pool timer callback, not the UI
        /// thread.
        /// </summary>
        protected virtual void UpdateStatusData()
        {
            /*update the data in the grid */
        }

        
        

        #region Unsorted


        /// <summary>
        /// Setting DataContext to null and back forces every binding to re-read its source. Invoke
        /// waits until that has happened.
        /// </summary>
        protected void RefreshContext()
        {
            // Need to do this to update binding/refresh user interface
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                var context = DataContext;
                DataContext = null;
                DataContext = context;
            }));
        }


        /// <summary>
        /// Forwards only when hosted in an TorrotoAppWindow; otherwise nothing runs, including the
        /// callback.
        /// </summary>
        internal void RunAction(Action action, Action callback = null)
        {
            if (this.ContainingWindow is TorrotoAppWindow)
            {
                ((TorrotoAppWindow)this.ContainingWindow).RunAction(action, callback);
            }
        }

        /// <summary>
        /// These three accessors use as, so each returns null when the host is some other window
        /// type.
        /// </summary>
        public ServerWindow ContainingServerWindow
        {
            get
            {
                return ContainingWindow as ServerWindow;
            }
        }

        public ClientWindow ContainingClientWindow
        {
            get
            {
                return ContainingWindow as ClientWindow;
            }
        }

        public TorrotoAppWindow ContainingTorrotoWindow
        {
            get
            {
                return ContainingWindow as TorrotoAppWindow;
            }
        }

        #region IDisposable Implementation
        /// <summary>
        /// Only stops the status timers.
        /// </summary>
        public void Dispose()
        {
            DisableStatus();
        }
        #endregion

        /// <summary>
        /// Marks as handled, and so blocks, every key not on the allowed list. For example, Key.A
        /// is blocked, while Key.D5, Key.NumPad5, Backspace, Delete, Tab and the Left and Right
        /// arrows pass through.
        /// </summary>
        public void NumericFilterKey(object sender, KeyEventArgs e)
        {
            e.Handled = (
                !(
                (
                    e.Key >= Key.D0 && e.Key <= Key.D9)
                    || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)
                    || (e.Key == Key.Back)
                    || (e.Key == Key.Left)
                    || (e.Key == Key.Right)
                    || (e.Key == Key.Delete)
                    || (e.Key == Key.Tab)
                ));
        }

        /// <summary>
        /// Uses a direct cast, so a host that is not a TorrotoAppWindow throws
        /// InvalidCastException.
        /// </summary>
        protected Boolean IsDeletedItem(string sItemID)
        {
            return ((TorrotoAppWindow)this.ContainingWindow).IsDeletedItem(sItemID);
        }

        /// <summary>
        /// The check first keeps an ID from being added twice.
        /// </summary>
        protected void AddDeletedItem(string sItemID)
        {
            if (!IsDeletedItem(sItemID))
            {
                ((TorrotoAppWindow)this.ContainingWindow).AddDeletedItem(sItemID);
            }
        }

        /// <summary>
        /// Returns the torroto service version for the instance a UserControl is
        /// being controlled by.
        /// </summary>
        protected Version ServiceVersion
        {
            get
            {
                return ((TorrotoAppWindow)this.ContainingWindow).ServiceVersion;
            }
        }

        /// <summary>
        /// Visible when the host service version is at least 2.1.6, and Collapsed otherwise.
        /// </summary>
        public Visibility VisibleForClientVersion2106
        {
            get
            {
                return this.AmVisibleForVersion("2.1.06");
            }
        }

        /// <summary>
        /// "2.1.06" parses to 2.1.6, and text that cannot be parsed falls back to that same
        /// version. With a service version of 2.1.5, the check gives 2.1.5 &lt; 2.1.6, so the
        /// result is Collapsed.
        /// </summary>
        public Visibility AmVisibleForVersion(string sVersion)
        {
            Version requiredVersion;
            if (!Version.TryParse(sVersion, out requiredVersion))
            {
                requiredVersion = new Version("2.1.06");
            }

            if (ServiceVersion >= requiredVersion)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
        #endregion

    }
}
