using System.Windows.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal partial class PrivacyMasksOverlayView : UserControl
    {
        /// <summary>
        /// This view has no XAML content of its own.
        /// </summary>
        public PrivacyMasksOverlayView()
        {
            InitializeComponent();
        }
    }
}
