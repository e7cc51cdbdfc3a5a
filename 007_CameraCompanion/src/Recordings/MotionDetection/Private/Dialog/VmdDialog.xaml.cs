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
    }
}
