using System.Windows.Controls;

namespace CameraCompanion.Configuration.Private.Customize
{
	/// <summary>
	/// Interaction logic for CustomizeControl.xaml
	/// </summary>
	internal partial class CustomizeControl : UserControl
	{
		/// <summary>
		/// Default constructor for the XAML-defined customize control.
		/// </summary>
		public CustomizeControl()
		{
			InitializeComponent();
		}
	}
}
