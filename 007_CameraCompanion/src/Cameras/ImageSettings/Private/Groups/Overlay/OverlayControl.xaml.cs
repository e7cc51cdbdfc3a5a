using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal partial class OverlayControl : UserControl
    {
        /// <summary>
        /// Shows the overlay settings of the bound OverlayControlViewModel.
        /// </summary>
        public OverlayControl()
        {
            InitializeComponent();
        }
    }
}
