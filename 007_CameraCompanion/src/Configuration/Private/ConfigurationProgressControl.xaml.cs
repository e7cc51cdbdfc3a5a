/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace CameraCompanion.Configuration.Private
{
	internal partial class ConfigurationProgressControl : UserControl
	{
		public ConfigurationProgressControl()
		{
			InitializeComponent();
		}
	}
}
