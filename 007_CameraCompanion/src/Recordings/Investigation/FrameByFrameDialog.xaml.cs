namespace CameraCompanion.Recordings.Investigation
{
    /// <summary>
    /// Interaction logic for FrameByFrameDialog.xaml
    /// </summary>
    partial class FrameByFrameDialog
    {
        public FrameByFrameDialog()
        {
            InitializeComponent();
        }
    }
}
