namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite.RectangleOverlay.Private
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for RectOverlayControl.xaml.
    /// </summary>
    internal partial class RectOverlayControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RectOverlayControl"/> class.
        /// </summary>
        public RectOverlayControl()
        {
            // Loads the markup; the control declares no content of its own.
            this.InitializeComponent();
        }
    }
}
