using CameraCompanion.Devices.Storage.CompanionStorageService.Private;
using Common.Settings;

namespace CameraCompanion.Devices.Storage.CompanionStorageService
{
    internal interface ICompanionStorageServiceSetting : IReadSetting<StorageServiceSetting>
    {
    }
}
