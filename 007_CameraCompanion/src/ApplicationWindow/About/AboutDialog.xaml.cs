/*
 * Code-behind for the About dialog; the constructor only loads the dialog's XAML markup.
 */
using System.Windows;

namespace CameraCompanion.ApplicationWindow.About
{
	public partial class AboutDialog
	{
		public AboutDialog()
		{
			InitializeComponent();
		}
	}
}
