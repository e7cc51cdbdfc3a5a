/*
 * Code-behind for the XAML configuration sheet view.
 */
using System.Windows.Controls;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	internal partial class ConfigurationSheetControl : UserControl
	{
		public ConfigurationSheetControl()
		{
			InitializeComponent();
		}
	}
}
