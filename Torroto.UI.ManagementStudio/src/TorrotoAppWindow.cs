/*
 * A templated main window that exposes its layout areas as dependency properties, highlights one
 * menu button at a time, and writes status text, status icons, progress-bar visibility and error
 * state onto template parts. Status and progress updates go through the Dispatcher, so background
 * threads can call them. The constructor builds the help browser that SetHelpContent later
 * navigates. The window also keeps a duplicate-free list of deleted item IDs and shuts the whole
 * application down when it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Torroto.Core.Exceptions;

namespace Torroto.UI.ManagementStudio
{
	[TemplatePart(Name = "PART_ContentLeftMenu", Type = typeof(ContentPresenter))]

    public class TorrotoAppWindow : TorrotoBaseWindow
    {
		#region Classic Dependency Properties
		public object ContentErrorInformation 
		{
			get { return (object)GetValue(ContentErrorInformationProperty); }
			set { SetValue(ContentErrorInformationProperty, value); }
		}

		public object ContentDynamicBanner
		{
			get { return (object)GetValue(ContentDynamicBannerProperty); }
			set { SetValue(ContentDynamicBannerProperty, value); }
		}

		public object ContentLogo
		{
			get { return (object)GetValue(ContentLogoProperty); }
			set { SetValue(ContentLogoProperty, value); }
		}

		public object ContentLeftMenu
		{
			get { return (object)GetValue(ContentLeftMenuProperty); }
			set { SetValue(ContentLeftMenuProperty, value); }
		}

		public object ContentButtonStrip
		{
			get { return (object)GetValue(ContentButtonStripProperty); }
			set { SetValue(ContentButtonStripProperty, value); }
		}

		public object ContentMain
		{
			get { return (object)GetValue(ContentMainProperty); }
			set { SetValue(ContentMainProperty, value); }
		}

		public object ContentHelp
		{
			get { return (object)GetValue(ContentHelpProperty); }
			set { SetValue(ContentHelpProperty, value); }
		}

		/// <summary>
		/// Each content area defaults to null until a caller or XAML assigns it.
		/// </summary>
		public static readonly DependencyProperty ContentErrorInformationProperty = DependencyProperty.Register("ContentErrorInformation", typeof(object), typeof(TorrotoAppWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentDynamicBannerProperty = DependencyProperty.Register("ContentDynamicBanner", typeof(object), typeof(TorrotoAppWindow), new PropertyMetadata(null));
		public static readonly DependencyProperty ContentLogoProperty = DependencyProperty.Register("ContentLogo", typeof(object), typeof(TorrotoAppWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentLeftMenuProperty = DependencyProperty.Register("ContentLeftMenu", typeof(object), typeof(TorrotoAppWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentButtonStripProperty = DependencyProperty.Register("ContentButtonStrip", typeof(object), typeof(TorrotoAppWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentMainProperty = DependencyProperty.Register("ContentMain", typeof(object), typeof(TorrotoAppWindow), new UIPropertyMetadata(null));
		public static readonly DependencyProperty ContentHelpProperty = DependencyProperty.Register("ContentHelp", typeof(object), typeof(TorrotoAppWindow), new UIPropertyMetadata(null));
		#endregion

		static TorrotoAppWindow()
		{
			// Makes WPF look up the default style keyed by this type instead of Window's; without
			// it the template parts looked up by name below would not exist.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TorrotoAppWindow), new FrameworkPropertyMetadata(typeof(TorrotoAppWindow)));
		}

		#region Field Members
		// Contains a list of non-persisted deleted items
		protected List<string> DeletedItems = new List<string>();

		// Track the current highlighted menu button
		private TorrotoMenuButton activeButton;

		// Icon images
		static BitmapImage informationIcon = new BitmapImage(new Uri("/Images/LogInformation.png", UriKind.Relative));
		/// <summary>
		/// Static, so every window instance shares the same three images, loaded from relative
		/// URIs.
		/// </summary>
		static BitmapImage warningIcon = new BitmapImage(new Uri("/Images/LogWarning.png", UriKind.Relative));
		static BitmapImage errorIcon = new BitmapImage(new Uri("/Images/LogError.png", UriKind.Relative));

		public TorrotoAppWindow()
		{
			// Runs first so that helpBrowser exists before any call to SetHelpContent; CanMinimize
			// then blocks both resizing and maximizing.
			InitializeHelpContent();
			ResizeMode = ResizeMode.CanMinimize;
		}
        #endregion

        #region Menu Manipulation
        /// <summary>
        /// Keeps at most one button highlighted by clearing the previous one first; a null button
        /// throws after the old highlight has already been cleared.
        /// </summary>
        protected void SetHighlightedMenu(TorrotoMenuButton button)
		{
			if (activeButton != null)
			{
				activeButton.IsHighlighted = false;
			}

			button.IsHighlighted = true;
			activeButton = button;
		}
		#endregion

		#region Status And Error Management Methodology
		// Set the status bar with parameterizable text
		private void SetStatus(string sText, StatusTypeEnum enStatusType, params object[] values)
		{
			// This must be done on the UI thread as we are changing visual properties of the controls!
			Dispatcher.Invoke(
				DispatcherPriority.Normal,
				new Action(
					delegate()
					{
						// Dispatcher.Invoke is synchronous, so the caller waits for this block. A
						// missing template part or a bad format string (String.Format throws
						// FormatException) goes to ExceptionHandler instead of the caller.
						try
						{
							// Looked up here, on the UI thread (Template is a dependency property); a
							// missing template part yields null and fails below, where the catch hands it on.
							var statusText = this.Template.FindName("statusText", this) as TextBlock;
							var statusIcon = this.Template.FindName("statusIcon", this) as Image;
							// With no extra arguments, params passes an empty array rather than
							// null, so String.Format still runs and literal braces in sText must
							// be doubled; SetStatus("Saved {0}", "x") gives "Saved x".
							if (values != null)
								statusText.Text = String.Format(sText, values);
							else
								statusText.Text = sText;

							// Set appropriate icon for the status
							switch (enStatusType)
							{
								// Each of the three values selects its own icon; any other value
								// leaves the previous icon in place.
								case StatusTypeEnum.Information:
									statusIcon.Source = informationIcon;
									break;
								case StatusTypeEnum.Warning:
									statusIcon.Source = warningIcon;
									break;
								case StatusTypeEnum.Error:
									statusIcon.Source = errorIcon;
									break;
							}
						}
						catch (Exception e)
						{
							ExceptionHandler.HandleException(e, false);
						}
					}));
		}

		// Status enumerations define the icons displayed
		internal enum StatusTypeEnum
		{
			/// <summary>
			/// Listed first, so default(StatusTypeEnum) is Information.
			/// </summary>
			Information,
			Warning,
			Error
		};

		// Convenience method.  Defaults to Information icon
		internal void SetStatus(string sText, params object[] values)
		{
			SetStatus(sText, StatusTypeEnum.Information, values);
		}

		// Sets an error icon and text
		internal void SetStatusError(string sText, params object[] values)
		{
			SetStatus(sText, StatusTypeEnum.Error, values);
		}

		// Warning icon and text
		internal void SetStatusWarning(string sText, params object[] values)
		{
			SetStatus(sText, StatusTypeEnum.Warning, values);
		}

		// Clears the status icon and text
		internal void ClearStatus()
		{
			// Only the text is cleared: String.Format("") yields "", and the icon becomes the
			// information icon rather than disappearing.
			SetStatus(String.Empty);
		}

		// Shows the Status bar activity bar
		internal void ShowStatusProgress()
		{
			Dispatcher.Invoke(
				DispatcherPriority.Normal,
				new Action(
					delegate()
					{
						// Unlike SetStatus, a missing progress bar is ignored silently here.
						var statusProgress = this.Template.FindName("statusProgress", this) as ProgressBar;
						if (statusProgress != null)
						{
							statusProgress.Visibility = Visibility.Visible;
						}
					}));
		}

		// Hides the Status bar activity bar
		internal void HideStatusProgress()
		{
			Dispatcher.Invoke(
				DispatcherPriority.Normal,
				new Action(
					delegate()
					{
						var statusProgress = this.Template.FindName("statusProgress", this) as ProgressBar;
						if (statusProgress != null)
						{
							// Hidden keeps the bar's layout space, so the status bar does not
							// reflow.
							statusProgress.Visibility = Visibility.Hidden;
						}
					}));
		}

		#region User/Business Logic Error Information

		public bool ShowError
		{
			get { return (bool)GetValue(ShowErrorProperty); }
			set { SetValue(ShowErrorProperty, value); }
		}

		public string ErrorInformation
		{
			get { return (string)GetValue(ErrorInformationProperty); }
			set { SetValue(ErrorInformationProperty, value); }
		}

		/// <summary>
		/// The error text defaults to "" and the flag to false; the null argument means no change
		/// callback.
		/// </summary>
		public static readonly DependencyProperty ShowErrorProperty = DependencyProperty.Register("ShowError", typeof(bool), typeof(TorrotoAppWindow), new UIPropertyMetadata(false));
		public static readonly DependencyProperty ErrorInformationProperty = DependencyProperty.Register("ErrorInformation", typeof(string), typeof(TorrotoAppWindow), new UIPropertyMetadata("", null));

		public void SetError(string sError)
		{
			// Setting a dependency property from a thread other than the UI thread throws, so the
			// catch retries through SetUiProperty. That call marshals to the UI thread and sets
			// these same public properties by reflection, text before flag.
			try
			{
				this.ErrorInformation = sError;
				this.ShowError = true;
			}
			catch
			{
				SetUiProperty("ErrorInformation", sError);
				SetUiProperty("ShowError", true);
			}
		}

		public void ClearError()
		{
			try
			{
				// Mirrors SetError, with the same fallback when called off the UI thread.
				this.ErrorInformation = String.Empty;
				this.ShowError = false;
			}
			catch
			{
				SetUiProperty("ErrorInformation", String.Empty);
				SetUiProperty("ShowError", false);
			}
		}
		#endregion
		#endregion

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Closing this window ends the application with exit code 0, even if other windows are
			// still open.
			System.Windows.Application.Current.Shutdown(0);
		}

		#region Help File Display
		// View to display help information for various UI Elements within the data entity
		System.Windows.Controls.WebBrowser helpBrowser;

		internal void InitializeHelpContent()
		{
			// Create the embedded browser that shows the help pages
			helpBrowser = new System.Windows.Controls.WebBrowser();

			helpBrowser.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			// Fixed at 150 units high, stretched to the available width.
			helpBrowser.Height = 150;

			this.ContentHelp = helpBrowser;
		}

		internal void SetHelpContent(string sUrl)
		{
			// Unlike the status methods, this is not marshalled, so it must be called on the UI
			// thread that owns the browser.
			helpBrowser.Navigate(sUrl);
		}
		#endregion

		#region Deleted Database Item Support
		internal bool IsDeletedItem(string sItemID)
		{
			// A linear search with case-sensitive, ordinal string equality.
			return this.DeletedItems.Contains(sItemID);
		}

		internal void AddDeletedItem(string sItemID)
		{
			// Keeps the list free of duplicates: calling AddDeletedItem("7") twice leaves a single
			// entry.
			if (!IsDeletedItem(sItemID))
			{
				this.DeletedItems.Add(sItemID);
			}
		}
		#endregion
	}
}
