/*
 * NVR storage space that also exposes its SerialNumber.
 */
using Common;

namespace CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space
{
    interface INvrStorageSpaceViewModel : IStorageSpaceViewModel
    {
        SerialNumber SerialNumber { get; }
    }
}
