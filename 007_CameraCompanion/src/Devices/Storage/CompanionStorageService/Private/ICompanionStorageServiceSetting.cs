using Common.Settings;

namespace CameraCompanion.Devices.Storage.CompanionStorageService.Private
{
    /// <summary>
    /// Setting for Companion Storage Service
    /// </summary>
    internal interface ICompanionStorageServiceSetting : IReadSetting<StorageServiceSetting>
    {
    }
}
