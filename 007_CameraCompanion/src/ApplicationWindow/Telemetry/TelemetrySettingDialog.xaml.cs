/*
 * Code-behind for a WPF window that only loads its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.ApplicationWindow.Telemetry
{
	public partial class TelemetrySettingDialog : Window
	{
		public TelemetrySettingDialog()
		{
			InitializeComponent();
		}
	}
}
