/*
 * Keeps the main window in step with the native message loop and tracks whether the window should
 * count as hidden. ActiveWindowBehavior reacts to its IsActive value: activation clears
 * IsWindowHidden, and deactivation sets it only while the attached window owns other windows.
 * MainWindow attaches a Win32 message hook once its window handle exists, and it swallows hit-test
 * messages whose lParam does not fit in 32 bits.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Interop;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow
{
	internal class ActiveWindowBehavior : Behavior<FrameworkElement>
	{
		public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(ActiveWindowBehavior), new PropertyMetadata(ActivePropertyChanged));

		public static readonly DependencyProperty IsWindowHiddenProperty = DependencyProperty.Register("IsWindowHidden", typeof(bool), typeof(ActiveWindowBehavior));

		public bool IsActive
		{
			get { return (bool)GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}

		public bool IsWindowHidden
		{
			get { return (bool)GetValue(IsWindowHiddenProperty); }
			set { SetValue(IsWindowHiddenProperty, value); }
		}

		private static void ActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ActiveWindowBehavior window = (ActiveWindowBehavior)d;
			if ((bool)e.NewValue)
			{
				window.IsWindowHidden = false;
				return;
			}

			// When the behavior is attached to something other than a Window, deactivation leaves
			// IsWindowHidden unchanged.
			Window owner = window.AssociatedObject as Window;
			if (owner == null)
			{
				return;
			}

			window.IsWindowHidden = owner.OwnedWindows.Cast<Window>().Any();
		}
	}
}

namespace CameraCompanion.ApplicationWindow
{
	public partial class MainWindow
	{
		private const int WM_NCHITTEST = 0x0084;

		public MainWindow()
		{
			InitializeComponent();
		}

		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			((HwndSource)PresentationSource.FromVisual(this))?.AddHook(HookProc);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			Topmost = false;
			if (CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
			{
				FlowDirection = FlowDirection.RightToLeft;
			}
		}

		private static IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == WM_NCHITTEST)
			{
				try
				{
					// In a 64-bit process ToInt32 throws OverflowException when lParam holds a
					// value outside the Int32 range. Marking the message handled then stops WPF
					// from processing it further, and zero is returned.
					lParam.ToInt32();
				}
				catch (OverflowException)
				{
					handled = true;
					Log.Warn("Prevented arithmetic overflow");
				}
			}

			return IntPtr.Zero;
		}
	}
}
