/*
 * Keeps a newest-first list of status messages and refreshes it on a System.Threading.Timer every
 * 500 ms. AddMessage puts new text at the front, ignores blank text and a repeat of the newest
 * entry, and replaces the newest entry in place when both it and the incoming text carry the "^"
 * marker. Each tick runs UpdatePanel on the UI thread through the Dispatcher, which trims the list
 * to 14 entries and, when DoFade is set, drops entries older than 60 seconds and lowers the
 * others' Opacity with age. The timer is paused during each tick and restarted only while the
 * panel is loaded.
 */
namespace Torroto.UI.ManagementStudio
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Threading;
    using Torroto.Core.Services;
    using System.Threading;

    /// <summary>
    /// Interaction logic for FadingStatusPanel.xaml
    /// </summary>
    public partial class FadingStatusPanel : TorrotoBaseUserControl
    {
        #region Private Variables
        /// <summary>
        /// AddMessage checks the raw text for this marker, so it must match the one
        /// FadingStatusMessage strips.
        /// </summary>
        private const string c_sUpdateMessageChar = "^";
        #endregion

        #region Public variables

        public static readonly DependencyProperty MessagesProperty = DependencyProperty.Register(
                "Messages", typeof(List<FadingStatusMessage>), typeof(FadingStatusPanel),
        new UIPropertyMetadata(null));

        public Boolean DoFade { get; set; }
        public Boolean ShowTime { get; set; }
        public List<FadingStatusMessage> Messages
        {
            get { return (List<FadingStatusMessage>)GetValue(MessagesProperty); }
            set { SetValue(MessagesProperty, value); }
        }
        #endregion

        #region Private constants

        private int MaxMessages = 14;
        /// <summary>
        /// Milliseconds; 60000 means an entry fades out over 60 seconds.
        /// </summary>
        private float FadeTime = 60000f;
        private int TimerPeriod = 500;

        #endregion

        private System.Threading.Timer timer;

        #region Constructor

        public FadingStatusPanel()
        {
            this.InitializeComponent();

            // The timer starts ticking 500 ms after construction, whether or not the control has
            // been loaded yet.
            this.timer = new System.Threading.Timer(new TimerCallback(OnTimer), this, TimerPeriod, TimerPeriod);
            // A tick that finds the panel unloaded leaves the timer stopped; loading starts it again.
            this.Loaded += delegate { this.timer.Change(TimerPeriod, TimerPeriod); };

            this.DataContext = this;
            this.Messages = new List<FadingStatusMessage>();
        }

        #endregion

        #region Methods

        internal void AddMessage(String sMessage, DateTime timeStamp)
        {
            // Skip empty messages
            if (string.IsNullOrWhiteSpace(sMessage))
            {
                return;
            }

            FadingStatusMessage message = new FadingStatusMessage(sMessage, timeStamp);

            if (this.Messages.Count > 0)
            {
                // Skip duplicate messages
                if (Messages[0].Message == message.Message)
                {
                    return;
                }

                // Both sides must be marked: the incoming raw text starts with "^" and the newest
                // entry was created from "^"-marked text.
                if (sMessage.StartsWith(c_sUpdateMessageChar) && Messages[0].IsUpdatable)
                {
                    // Overwriting slot 0 lets a series of progress updates occupy one line instead
                    // of stacking up.
                    Messages[0] = message;
                    this.RefreshContext();
                    return;
                }
                else
                {
                    Messages.Insert(0, message);

                }


            }
            else
            {
                Messages.Insert(0, message);
            }

            this.RefreshContext();
        }

        private void UpdatePanel()
        {
            if (this.Messages == null)
            {
                return;
            }

            // New entries go in at index 0, so removing from the end drops the oldest first.
            while (this.Messages.Count > MaxMessages)
            {
                this.Messages.RemoveAt(this.Messages.Count - 1);
            }

            if (this.DoFade)
            {
                DateTime now = DateTimeService.CurrentTime;
                DateTime expired = now.AddMilliseconds(-1 * FadeTime);

                // Expired entries are collected and removed after the loop because removing from a
                // List while enumerating it throws.
                List<FadingStatusMessage> removeList = new List<FadingStatusMessage>();

                foreach (FadingStatusMessage message in this.Messages)
                {
                    // An entry with the default timestamp is older than any cutoff, so it is
                    // removed on the first fading tick.
                    if (message.TimeStamp < expired)
                    {
                        removeList.Add(message);
                        continue;
                    }

                    // An entry 15 s old gets 1 - 15000 / 60000 = 0.75; one 45 s old gets 0.25.
                    message.Opacity = (float)Math.Round(1 - (now.Subtract(message.TimeStamp)).TotalMilliseconds
                        / FadeTime, 2);
                }

                removeList.ForEach((msg) =>
                {
                    this.Messages.Remove(msg);
                });
            }

            this.RefreshContext();
        }
        void OnTimer(object o)
        {
            lock (this.timer)
            {
                // The timer is stopped while the synchronous UI update runs and restarted
                // afterwards while the panel is loaded, so ticks never overlap.
                this.timer.Change(Timeout.Infinite, Timeout.Infinite);
                bool bLoaded = false;
                // Invoke blocks this timer thread until the UI thread has run the update, so
                // bLoaded holds the result before it is checked.
                this.Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    UpdatePanel();
                    bLoaded = this.IsLoaded;
                }));
                if (bLoaded)
                    this.timer.Change(this.TimerPeriod, this.TimerPeriod);
            }
        }

        #endregion
    }
}
