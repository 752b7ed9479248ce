using System.Windows;

namespace Torroto.UI.ManagementStudio
{
	/// <summary>
	/// Dialog base that centres itself over its owning app window; content is supplied through the
	/// caption, dialog and button properties.
	/// </summary>
	public class TorrotoDialogWindow : Window
	{
		// Properties
		public object ContentCaption
		{
			get { return (object)GetValue(ContentCaptionProperty); }
			set { SetValue(ContentCaptionProperty, value); }
		}
		public object ContentDialog
		{
			get { return (object)GetValue(ContentDialogProperty); }
			set { SetValue(ContentDialogProperty, value); }
		}
		public object ContentButtons
		{
			get { return (object)GetValue(ContentButtonsProperty); }
			set { SetValue(ContentButtonsProperty, value); }
		}
		public static readonly DependencyProperty ContentCaptionProperty = DependencyProperty.Register("ContentCaption", typeof(object), typeof(TorrotoDialogWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentDialogProperty = DependencyProperty.Register("ContentDialog", typeof(object), typeof(TorrotoDialogWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentButtonsProperty = DependencyProperty.Register("ContentButtons", typeof(object), typeof(TorrotoDialogWindow), new UIPropertyMetadata(null));

		internal TorrotoAppWindow ParentWindow;

		internal TorrotoDialogWindow(TorrotoAppWindow parent)
		{
			this.ParentWindow = parent;

			// A left press on the window body starts a drag (DragMove throws for any other button).
			this.MouseDown += (s, e) => { if (e.ChangedButton == System.Windows.Input.MouseButton.Left) DragMove(); };

			WindowStyle = WindowStyle.ThreeDBorderWindow;
			ShowInTaskbar = false;
			Background = System.Windows.Media.Brushes.White;
			Width = 400;
			// Height is still NaN here, as the content sizes the window, so the vertical centre waits
			// for Loaded and the laid-out height; Width is set just above for the horizontal one. The
			// owner's actual size is used, as its Width and Height are NaN unless set.
			this.Loaded += delegate { this.Top = this.ParentWindow.Top + (this.ParentWindow.ActualHeight - this.ActualHeight) / 2; };
			this.Left = this.ParentWindow.Left + (this.ParentWindow.ActualWidth - this.Width) / 2;
		}

		/// <summary>
		/// Parameterless form with no parent, so no centring happens.
		/// </summary>
		public TorrotoDialogWindow()
		{
		}

		protected void CloseDialog()
		{
			Close();
		}
	}
}
