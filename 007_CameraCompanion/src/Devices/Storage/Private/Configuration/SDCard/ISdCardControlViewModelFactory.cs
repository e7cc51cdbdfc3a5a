/*
 * Builds one SD card control view model for a device serial from its configuration, associated
 * cameras, a troubleshooting command and the SD card count.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface ISdCardControlViewModelFactory
    {
        ISDCardControlViewModel Create(SerialNumber serialNumber, StorageConfiguration storageConfiguration, IEnumerable<Camera> associatedCameras, ICommand troubleshootingCommand, int numberOfSdCards);
    }
}
