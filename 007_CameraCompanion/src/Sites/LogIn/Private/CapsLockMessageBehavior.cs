/*
 * Shows the attached element only while Caps Lock is on and collapses it otherwise. The state is
 * read when the element loads, and again on each key release or keyboard focus change in its
 * owning window. Those window handlers are hooked on Loaded and removed on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Sites.LogIn.Private
{
	internal class CapsLockMessageBehavior : System.Windows.Interactivity.Behavior<FrameworkElement>
	{
		/// <summary>
		/// Owning window found at load time. It stays null when none is found, and then only the
		/// load-time check runs.
		/// </summary>
		private Window window;

		#region Overrides of Behavior
		protected override void OnAttached()
		{
			AssociatedObject.Loaded += this.Loaded;
			AssociatedObject.Unloaded += this.Unloaded;
		}

		private void Loaded(object sender, RoutedEventArgs e)
		{
			this.UpdateVisibility();
			window = this.AssociatedObject.TryFindWindowOwner();
			if (window != null)
			{
				// Window-level events catch key releases and focus moves anywhere in the window,
				// not just on this element.
				this.window.KeyUp += this.WindowKeyUp;
				this.window.GotKeyboardFocus += this.WindowGotKeyboardFocus;
			}
		}
		/// <summary>
		/// The handlers are detached so the window does not keep updating an element that is no
		/// longer shown. They are attached again on the next Loaded.
		/// </summary>
		private void Unloaded(object sender, RoutedEventArgs e)
		{
			if (window != null)
			{
				this.window.KeyUp -= this.WindowKeyUp;
				this.window.GotKeyboardFocus -= this.WindowGotKeyboardFocus;
			}
		}
		
		#endregion
		private void WindowGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			UpdateVisibility();
		}

		private void WindowKeyUp(object sender, KeyEventArgs e)
		{
			UpdateVisibility();
		}

		private void UpdateVisibility()
		{
			// Console.CapsLock reads the current toggle state rather than tracking key events, so
			// each update shows the real state.
			this.AssociatedObject.Visibility = Console.CapsLock ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
