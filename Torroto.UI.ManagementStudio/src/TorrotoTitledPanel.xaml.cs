namespace Torroto.UI.ManagementStudio
{
	using System.Windows;
	using System.Windows.Controls;

    /// <summary>
    /// Panel with three content slots (title, main body, buttons); each slot takes any object, such
    /// as text or a control.
    /// </summary>
    public class TorrotoTitledPanel : UserControl
    {
        /// <summary>
        /// Title slot; null unless set.
        /// </summary>
        public object ContentTitle
        {
            get { return GetValue(ContentTitleProperty); }
            set { SetValue(ContentTitleProperty, value); }
        }

        /// <summary>
        /// Main content slot; null unless set.
        /// </summary>
        public object ContentMain
        {
            get { return GetValue(ContentMainProperty); }
            set { SetValue(ContentMainProperty, value); }
        }

        /// <summary>
        /// Button area slot; null unless set.
        /// </summary>
        public object ContentButtons
        {
            get { return GetValue(ContentButtonsProperty); }
            set { SetValue(ContentButtonsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ContentTitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentTitleProperty =
            DependencyProperty.Register("ContentTitle", typeof(object), typeof(TorrotoTitledPanel), new UIPropertyMetadata(null));

        // Using a DependencyProperty as the backing store for ContentMain.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentMainProperty =
            DependencyProperty.Register("ContentMain", typeof(object), typeof(TorrotoTitledPanel), new UIPropertyMetadata(null));

        // Using a DependencyProperty as the backing store for ContentButtons.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ContentButtonsProperty =
            DependencyProperty.Register("ContentButtons", typeof(object), typeof(TorrotoTitledPanel), new UIPropertyMetadata(null));
    }
}
