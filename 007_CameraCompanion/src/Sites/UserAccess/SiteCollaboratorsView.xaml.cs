using System.Windows.Controls;

namespace CameraCompanion.Sites.UserAccess
{
	/// <summary>
	/// Interaction logic for SiteCollaboratorsView.xaml
	/// </summary>
	internal partial class SiteCollaboratorsView : UserControl
	{
		/// <summary>
		/// View only; its data comes from data binding.
		/// </summary>
		public SiteCollaboratorsView()
		{
			InitializeComponent();
		}
	}
}
