using CameraCompanion.Devices.Storage.Private.Configuration;

namespace CameraCompanion.Devices.Storage
{
    internal interface ISDCardStorageControlViewModel : IStorageControlViewModel
    {
    }
}
