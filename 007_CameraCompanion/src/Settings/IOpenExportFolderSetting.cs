using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Controls whether the folder opens after an export.
    /// </summary>
    internal interface IOpenExportFolderSetting : IReadWriteSetting<bool>
    {
    }
}
