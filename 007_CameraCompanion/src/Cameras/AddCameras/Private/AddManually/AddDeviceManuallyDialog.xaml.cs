namespace CameraCompanion.Cameras.AddCameras.Private.AddManually
{
    /// <summary>
    /// Interaction logic for AddDeviceManuallyDialog.xaml
    /// </summary>
    internal partial class AddDeviceManuallyDialog
    {
        public AddDeviceManuallyDialog()
        {
            InitializeComponent();
        }
    }
}
