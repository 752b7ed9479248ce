/*
 * Speed test dialog for one task. The click handler builds a request with a fresh test ID and a
 * fixed payload size, and passes it to AppSpeedTest together with the window's client
 * configuration and the task. It waits for the reply while the wait cursor shows, then writes
 * either the bytes and milliseconds or a failure text to txtResult.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Torroto.Cloud.Common.Models;
using Torroto.Core.Backup;
using Torroto.Core.ManagementServices;

namespace Torroto.UI.ManagementStudio.Dialogs.CloudSpeedTest
{
    /// <summary>
    /// Runs the service's application speed test for one task against the cloud and shows how long
    /// the test payload took.
    /// </summary>
    public partial class CloudSpeedTestDialog : Window
    {
        /// <summary>
        /// 1024 × 1024 = 1,048,576 bytes per run.
        /// </summary>
        private const int iPayloadSize = 1024 * 1024;

        private BackupTaskConfiguration task;
        private IClientManagementService clientService;

        public CloudSpeedTestDialog(BackupTaskConfiguration task, IClientManagementService clientService)
        {
            InitializeComponent();
            this.task = task;
            this.clientService = clientService;
        }

        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            // A new GUID on each click gives every run its own TestID.
            SpeedTestInput input = new SpeedTestInput() { TestID = Guid.NewGuid().ToString(), PayloadSize = iPayloadSize };
            Cursor = Cursors.Wait;
            SpeedTestOutput output = clientService.AppSpeedTest(input, ClientWindow.ClientConfig, task);
            // null returns the window to its inherited cursor.
            Cursor = null;

            // A zero duration counts as failure even when IsSuccess is true. A good reply shows,
            // for example, "1,048,576 bytes sent in 250 ms." A failure appends the service's
            // Message, or nothing when there is no reply.
            if (output != null && output.IsSuccess && output.DurationMs > 0)
                txtResult.Text = string.Format("{0:N0} bytes sent in {1:N0} ms.", output.PayloadSize, output.DurationMs);
            else
                txtResult.Text = "The speed test failed. " + (output == null ? string.Empty : output.Message);
        }
    }
}
