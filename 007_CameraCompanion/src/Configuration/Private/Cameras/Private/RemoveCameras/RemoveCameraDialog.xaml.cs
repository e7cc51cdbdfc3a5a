/*
 * Code-behind for the remove-camera dialog, which only loads its XAML.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal partial class RemoveCameraDialog
    {
        public RemoveCameraDialog()
        {
            InitializeComponent();
        }
    }
}
