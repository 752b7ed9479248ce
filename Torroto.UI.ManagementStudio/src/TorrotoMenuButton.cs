/*
 * Adds to Button a label, a function code and three dependency-backed display values that styles
 * can bind to: ButtonNumber, IsHighlighted and IsProminent.
 */
using System;

using System.Windows.Controls;
using System.Windows;

namespace Torroto.UI.ManagementStudio
{
    /// <summary>
    /// Carries the function code of a menu button.
    /// </summary>
    public class ButtonMenuEventArgs : EventArgs
    {
        public String FunctionCode { get; set; }
    }

    public class TorrotoMenuButton : Button
        
    {
        public delegate void OnClickDelegate(Object sender, EventArgs ev);

        /// <summary>
        /// These are plain CLR properties, so they cannot be binding targets and raise no change
        /// notification.
        /// </summary>
        public String ButtonText { get; set; }
        public String FunctionCode { get; set; }

        /// <summary>
        /// A string that defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty ButtonNumberProperty =
                DependencyProperty.Register("ButtonNumber", typeof(String), typeof(TorrotoMenuButton),
                            new UIPropertyMetadata(""));

        public String ButtonNumber
        {
            get { return (String)GetValue(ButtonNumberProperty); }
            set { SetValue(ButtonNumberProperty, value); }
        }

        protected override void OnClick()
        {
            // The base call raises Click and runs any attached Command.
            base.OnClick();

            var evt = new ButtonMenuEventArgs() ;
            evt.FunctionCode = this.FunctionCode;
        }

        /// <summary>
        /// Both display flags default to false.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty =
            DependencyProperty.Register("IsHighlighted", typeof(Boolean), typeof(TorrotoMenuButton), new UIPropertyMetadata(false));


        public bool IsHighlighted
        {
            get { return (bool)GetValue(IsHighlightedProperty); }
            set { SetValue(IsHighlightedProperty, value); }
        }

        public static readonly DependencyProperty IsProminentProperty =
            DependencyProperty.Register("IsProminent", typeof(Boolean), typeof(TorrotoMenuButton), new UIPropertyMetadata(false));


        public Boolean IsProminent
        {
            get { return (Boolean)GetValue(IsProminentProperty); }
            set { SetValue(IsProminentProperty, value); }
        }

    }
}
