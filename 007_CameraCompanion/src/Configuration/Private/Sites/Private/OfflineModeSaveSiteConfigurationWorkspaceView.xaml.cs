using System.Windows.Controls;

namespace CameraCompanion.Configuration.Private.Sites.Private
{
    /// <summary>
    /// Saving the site for offline use (OfflineModeSaveSiteConfigurationWorkspaceViewModel).
    /// </summary>
    internal partial class OfflineModeSaveSiteConfigurationWorkspaceView : UserControl
    {
        public OfflineModeSaveSiteConfigurationWorkspaceView()
        {
            InitializeComponent();
        }
    }
}
