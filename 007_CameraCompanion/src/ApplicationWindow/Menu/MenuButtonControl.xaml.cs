/*
 * Code-behind for the menu button; a click anchors the help context menu to the button and opens
 * it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.ApplicationWindow.Menu
{
	public partial class MenuButtonControl
	{
		public MenuButtonControl()
		{
			InitializeComponent();
		}

		private void OnMenuButtonClicked(object sender, RoutedEventArgs e)
		{
			this.HelpContextMenu.PlacementTarget = this.MenuButton;
			this.HelpContextMenu.IsOpen = true;
		}
	}
}
