/*
 * Bundles the inputs an SD card view model needs: a troubleshooting command, the card's storage
 * configuration, two camera lists, a display name and a single-card flag. The constructor
 * validates everything except the display name and the flag, and all values are read-only
 * afterwards.
 */
extern alias externalTelvonexCore;
using System.Collections.Generic;
using System.Windows.Input;
using CameraCompanion.Cameras;
using externalTelvonexCore::Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard;

internal class SDCardViewModelParameters
{
    public ICommand TroubleshootingCommand { get; }

    public StorageConfiguration SDCardConfiguration { get; }

    public IEnumerable<Camera> CamerasSameSerial { get; }

    public IEnumerable<Camera> AssociatedCameras { get; }

    public string DiskDisplayName { get; }

    public bool IsSingleCard { get; }

    public SDCardViewModelParameters(ICommand troubleshootingCommand, StorageConfiguration sdCardConfiguration, IEnumerable<Camera> camerasSameSerial, IEnumerable<Camera> associatedCameras, string diskDisplayName, bool isSingleCard)
    {
        Parameter.RequiresNotNull(troubleshootingCommand, "troubleshootingCommand");
        Parameter.RequiresNotNull(sdCardConfiguration, "sdCardConfiguration");
        // The configuration must describe an SD card, otherwise this precondition fails.
        Parameter.Requires(sdCardConfiguration.IsSDCard, "sdCardConfiguration");
        Parameter.RequiresNotNull(camerasSameSerial, "camerasSameSerial");
        Parameter.RequiresNotNull(associatedCameras, "associatedCameras");
        TroubleshootingCommand = troubleshootingCommand;
        SDCardConfiguration = sdCardConfiguration;
        // Both sequences are kept by reference, not copied, so a lazy query is evaluated again
        // each time it is enumerated.
        CamerasSameSerial = camerasSameSerial;
        AssociatedCameras = associatedCameras;
        // The display name has no check and may be null or empty.
        DiskDisplayName = diskDisplayName;
        IsSingleCard = isSingleCard;
    }
}
