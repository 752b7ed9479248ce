using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading;

namespace Torroto.UI.ManagementStudio
{
	public class TorrotoBaseWindow : Window
	{
		#region Action Methodology
		/// <summary>
		/// Runs action on a thread pool thread, then callback on that same thread, even when action
		/// throws. Exceptions from either are swallowed, so callers see no failure; the callback
		/// must marshal to the UI thread itself.
		/// </summary>
		internal void RunAction(Action action, Action callback = null)
		{
			WaitCallback d = delegate
			{
				try
				{
					action();
				}
				#pragma warning disable 0168
				catch (Exception e)
				{
					// Handle exceptions in Action at a lower level elsewhere
				}
				#pragma warning restore 0168
				finally
				{
					try
					{
						if (callback != null)
						{
							callback();
						}
					}
					#pragma warning disable 0168
					catch (Exception e)
					{
						// Handle exceptions in Callback at a lower level elsewhere
					}
					#pragma warning restore 0168
				}
			};

			ThreadPool.QueueUserWorkItem(d);
		}

		// Sets the cursor to the one passed on the UI Thread
		internal void SetCursor(Cursor cursor)
		{
			// Invoke blocks the caller until the UI thread has applied the cursor.
			Dispatcher.Invoke(new Action(() => this.Cursor = cursor));
		}

		// Sets a UI property on the UI thread
		internal void SetUiProperty(string sPropertyName, object value)
		{
			// Targets this window's own property.
			SetUiProperty(sPropertyName, this, value);
		}

		// Sets a UI property on the UI thread on a selected interface control object
		internal void SetUiProperty(string sPropertyName, object target, object value)
		{
			Dispatcher.Invoke(new Action(() =>
			{
				// Lookup by name; an unknown property name gives null and the SetValue below
				// throws inside the Invoke.
				System.Reflection.PropertyInfo pi = target.GetType().GetProperty(sPropertyName);
				pi.SetValue(target, value, null);
			}));
		}

		private Version _serviceVersion = new Version("0.0.0.0");
		public Version ServiceVersion
		{
			get { return _serviceVersion; }
			set { _serviceVersion = value; }
		}
		#endregion	

	}
}
