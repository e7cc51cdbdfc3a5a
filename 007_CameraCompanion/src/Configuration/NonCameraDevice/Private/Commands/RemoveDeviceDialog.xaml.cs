/*
 * Code-behind for the removal confirmation window; it only loads its markup.
 */
namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    using System.Windows;

    internal partial class RemoveDeviceDialog
    {
        public RemoveDeviceDialog()
        {
            this.InitializeComponent();
        }
    }
}
