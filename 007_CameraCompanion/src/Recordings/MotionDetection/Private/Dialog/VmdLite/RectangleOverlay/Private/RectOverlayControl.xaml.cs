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
            // Loads the markup: the include area and the exclude areas on a canvas.
            this.InitializeComponent();
        }

        /// <summary>
        /// The overlay's size is the view model's, so the areas scale with the video.
        /// </summary>
        private void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (this.DataContext is RectOverlayControlViewModel viewModel)
            {
                viewModel.Width = e.NewSize.Width;
                viewModel.Height = e.NewSize.Height;
            }
        }
    }
}
