namespace CameraCompanion.Recordings.Profiles.Private
{
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ProfileSelectionControl.xaml
	/// </summary>
	internal partial class ProfileSelectionControl : UserControl
	{
		/// <summary>
		/// Loads the XAML defined layout.
		/// </summary>
		public ProfileSelectionControl()
		{
			this.InitializeComponent();
		}
	}
}
