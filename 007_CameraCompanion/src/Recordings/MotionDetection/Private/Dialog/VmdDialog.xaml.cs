namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    /// <summary>
    /// Interaction logic for VmdDialog.xaml
    /// </summary>
    partial class VmdDialog
    {
        public VmdDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The video's shown size goes to the video's view model, as it expects from its view.
        /// </summary>
        private void VideoAreaSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (DataContext is IVmdDialogViewModel viewModel)
            {
                viewModel.VmdVideoControlViewModel.VideoWidth = e.NewSize.Width;
                viewModel.VmdVideoControlViewModel.VideoHeight = e.NewSize.Height;
            }
        }
    }
}
