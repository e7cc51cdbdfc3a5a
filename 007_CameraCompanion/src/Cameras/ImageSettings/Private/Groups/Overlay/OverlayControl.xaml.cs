using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal partial class OverlayControl : UserControl
    {
        /// <summary>
        /// The markup is empty; content is supplied outside this class.
        /// </summary>
        public OverlayControl()
        {
            InitializeComponent();
        }
    }
}
