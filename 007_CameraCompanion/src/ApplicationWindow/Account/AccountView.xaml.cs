/*
 * Code-behind for a view that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.ApplicationWindow.Account
{
	public partial class AccountView : UserControl
	{
		public AccountView()
		{
			InitializeComponent();
		}
	}
}
