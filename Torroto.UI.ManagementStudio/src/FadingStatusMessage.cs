/*
 * Holds one status line for the fading panel: the text with every "^" removed, a flag set when the
 * raw text began with "^", a timestamp, an Opacity that starts at 1 and a Label with zero margin
 * and padding. DisplayMessage gets a time prefix only when a non-default timestamp is passed.
 */
namespace Torroto.UI.ManagementStudio
{
    using System.Windows.Controls;
    using System.Windows.Media;

    using System;
    using Torroto.Core.Services;

    public class FadingStatusMessage
    {
        private const string c_sUpdateMessageChar = "^";

        public string Message { get; set; }
        public string DisplayMessage { get; set; }
        public Color Color;
        public DateTime TimeStamp;
        public Label MessageLabel;
        public float Opacity { get; set; }
        public bool IsUpdatable { get; set; }

        public FadingStatusMessage(String sMessage, DateTime timeStamp = default(DateTime))
        {
            this.Color = Colors.Black;
            this.TimeStamp = timeStamp;
            this.MessageLabel = new Label();
            this.MessageLabel.Margin = new System.Windows.Thickness(0, 0, 0, 0);
            this.MessageLabel.Padding = new System.Windows.Thickness(0, 0, 0, 0);
            this.Opacity = 1f;

            // Only a leading "^" marks the entry as updatable; a "^" elsewhere in the text does
            // not.
            if (sMessage.StartsWith(c_sUpdateMessageChar))
            {
                this.IsUpdatable = true;
            }

            // Replace strips every "^", not just the first, so "^Copying ^ 3" becomes "Copying
            // 3".
            this.Message = sMessage.Replace(c_sUpdateMessageChar, string.Empty);

            if (this.TimeStamp != default(DateTime))
            {
                // For a timestamp of 9:05:07 and text "Saved" this gives "09:05:07 Saved".
                this.DisplayMessage = string.Format("{0:00}:{1:00}:{2:00} {3}", 
                    this.TimeStamp.Hour, this.TimeStamp.Minute, this.TimeStamp.Second, this.Message);
            }
            else
            {
                this.DisplayMessage = this.Message;
            }

            
            this.MessageLabel.Content = this.Message;
            
        }
    }
}
