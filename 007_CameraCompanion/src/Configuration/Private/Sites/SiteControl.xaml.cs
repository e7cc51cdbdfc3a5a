using System.Windows.Controls;

namespace CameraCompanion.Configuration.Private.Sites
{
    /// <summary>
    /// The site page of the configuration view (SiteControlViewModel).
    /// </summary>
    internal partial class SiteControl : UserControl
    {
        public SiteControl()
        {
            InitializeComponent();
        }
    }
}
