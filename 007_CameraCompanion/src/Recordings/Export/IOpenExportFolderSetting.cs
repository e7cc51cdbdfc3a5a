/*
 * Read-write bool setting, declaring nothing beyond the setting contract.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Export
{
    internal interface IOpenExportFolderSetting : IReadWriteSetting<bool>
    {
    }
}
