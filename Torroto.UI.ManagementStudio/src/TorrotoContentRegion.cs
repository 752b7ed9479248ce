/*
 * Defines a lookless container with a flag and four content slots: title, menu strip, main content
 * and status bar. A style keyed on this type arranges them on screen. The slots hold plain
 * objects, so any element or data can be placed in them, and each is a dependency property so XAML
 * can bind or set it.
 */
using System;

using System.Windows;
using System.Windows.Controls;


namespace Torroto.UI.ManagementStudio
{
    class TorrotoContentRegion : UserControl
    {

        /// <summary>
        /// Defaults to false. The use of this flag belongs to the template.
        /// </summary>
        public static readonly DependencyProperty HideMenuStripProperty =
            DependencyProperty.Register("HideMenuStrip", typeof(Boolean), typeof(TorrotoContentRegion), new UIPropertyMetadata(false));

        /// <summary>
        /// Each content slot defaults to null.
        /// </summary>
        public static readonly DependencyProperty ContentTitleProperty =
            DependencyProperty.Register("ContentTitle", typeof(Object), typeof(TorrotoContentRegion), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ContentMenuStripProperty =
            DependencyProperty.Register("ContentMenuStrip", typeof(Object), typeof(TorrotoContentRegion), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ContentMainProperty =
            DependencyProperty.Register("ContentMain", typeof(Object), typeof(TorrotoContentRegion), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ContentStatusBarProperty =
            DependencyProperty.Register("ContentStatusBar", typeof(Object), typeof(TorrotoContentRegion), new UIPropertyMetadata(null));


        /// <summary>
        /// These wrappers only call GetValue and SetValue. WPF bindings and styles set the
        /// dependency property directly and skip the wrapper, so logic added here would not always
        /// run.
        /// </summary>
        public Boolean HideMenuStrip
        {
            get { return (Boolean)GetValue(HideMenuStripProperty); }
            set { SetValue(HideMenuStripProperty, value); }
        }

        public Object ContentTitle
        {
            get { return GetValue(ContentTitleProperty); }
            set { SetValue(ContentTitleProperty, value); }
        }

        public Object ContentMenuStrip
        {
            get { return GetValue(ContentMenuStripProperty); }
            set { SetValue(ContentMenuStripProperty, value); }
        }

        public Object ContentMain
        {
            get { return GetValue(ContentMainProperty); }
            set { SetValue(ContentMainProperty, value); }
        }

        public Object ContentStatusBar
        {
            get { return GetValue(ContentStatusBarProperty); }
            set { SetValue(ContentStatusBarProperty, value); }
        }


        /// <summary>
        /// Points DefaultStyleKey at this type so WPF looks up the style keyed by
        /// TorrotoContentRegion rather than the UserControl one. Without it, the slots would have
        /// no template to display them.
        /// </summary>
        static TorrotoContentRegion()
        {
            // Registering the metadata in the static constructor makes it apply before any
            // instance is created.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TorrotoContentRegion),
                new FrameworkPropertyMetadata(typeof(TorrotoContentRegion)));

        }
    }
}
