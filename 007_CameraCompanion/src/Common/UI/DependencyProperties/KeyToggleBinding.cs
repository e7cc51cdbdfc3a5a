/*
 * Runs a command on both the press and the release of one key, listening at the application's main
 * window rather than on a focused control. Setting Parent registers this instance's HandleKeyEvent
 * for KeyDown and KeyUp on Application.Current.MainWindow. It also hooks Parent's Unloaded event
 * to remove those handlers. The command receives the raw KeyEventArgs, so it can tell press from
 * release itself. Auto-repeat key-downs are dropped, so holding a key yields one execution on
 * press and one on release.
 */
namespace CameraCompanion.Common.UI.DependencyProperties
{
	using System.Windows;
	using System.Windows.Input;

	internal class KeyToggleBinding : InputBinding
	{
		public static readonly DependencyProperty ParentProperty =
			DependencyProperty.Register(nameof(Parent), typeof(FrameworkElement), typeof(KeyToggleBinding), new PropertyMetadata(null, ParentChanged));

		public static readonly DependencyProperty KeyProperty =
			DependencyProperty.Register(nameof(Key), typeof(Key), typeof(KeyToggleBinding), new PropertyMetadata(Key.None));

		public static readonly DependencyProperty ToggleCommandProperty =
			DependencyProperty.Register(nameof(ToggleCommand), typeof(ICommand), typeof(KeyToggleBinding), new PropertyMetadata(null));

		public FrameworkElement Parent
		{
			get => (FrameworkElement)this.GetValue(ParentProperty);
			set => this.SetValue(ParentProperty, value);
		}

		public ICommand ToggleCommand
		{
			get => (ICommand)this.GetValue(ToggleCommandProperty);
			set => this.SetValue(ToggleCommandProperty, value);
		}

		public Key Key
		{
			get => (Key)this.GetValue(KeyProperty);
			set => this.SetValue(KeyProperty, value);
		}

		private static void ParentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// When no main window exists yet, nothing is registered for this Parent value.
			if (Application.Current.MainWindow != null && d is KeyToggleBinding keyBinding)
			{
				if (!(e.NewValue is FrameworkElement element))
				{
					return;
				}
				
				// The handlers sit on the window, so keys reach them by bubbling from whatever
				// element has focus inside it.
				Keyboard.AddKeyUpHandler(Application.Current.MainWindow, keyBinding.HandleKeyEvent);
				Keyboard.AddKeyDownHandler(Application.Current.MainWindow, keyBinding.HandleKeyEvent);
				element.Unloaded += UnregisterKeyBindingsEventHandler(keyBinding);
			}
		}

		private void HandleKeyEvent(object sender, KeyEventArgs args)
		{
			// Repeats are filtered out, so holding Space gives one Execute on the first KeyDown
			// and one on KeyUp.
			if (this.ToggleCommand != null && args.Key == this.Key && !args.IsRepeat)
			{
				this.ToggleCommand.Execute(args);
			}
		}

		/// <summary>
		/// Delegates made from the same method on the same instance compare equal, so these
		/// removals match the handlers added in ParentChanged.
		/// </summary>
		private static void UnregisterKeys(KeyToggleBinding binding)
		{
			if (Application.Current.MainWindow == null)
			{
				return;
			}

			Keyboard.RemoveKeyUpHandler(Application.Current.MainWindow, binding.HandleKeyEvent);
			Keyboard.RemoveKeyDownHandler(Application.Current.MainWindow, binding.HandleKeyEvent);
			binding.Parent.Unloaded -= UnregisterKeyBindingsEventHandler(binding);
		}

		/// <summary>
		/// Wraps the unregister call in a RoutedEventHandler whose closure captures the binding; a
		/// new delegate is created on every call.
		/// </summary>
		private static RoutedEventHandler UnregisterKeyBindingsEventHandler(KeyToggleBinding keyBinding)
		{
			return (_, __) => UnregisterKeys(keyBinding);
		}
	}
}
